/*
 * Shows or hides the assigned menu object, and loads the "Flap" or "Menu" scene by name through
 * Application.LoadLevel.
 */
using UnityEngine;

[System.Serializable]
public partial class GUICONTROL : MonoBehaviour {
	public GameObject menu;
	public void loadMenu() => menu.SetActive(true);
    public void closeMenu() => menu.SetActive(false);
    public void flappyCraft() => Application.LoadLevel("Flap");
    public void goToMenu() => Application.LoadLevel("Menu");
	public void Main () {
	}
}
