/*
 * Button handlers that load the "Build" or "Flap" scene by name.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
	public void PlayGame()
	{
		Application.LoadLevel("Build");
	}
	
	public void PlayGameFlap()
	{
		Application.LoadLevel("Flap");
	}
}
