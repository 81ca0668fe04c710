/*
 * An empty component whose only method, Main, has no body.
 */
using UnityEngine;

[System.Serializable]
public class J_EasyJoystickTemplate : MonoBehaviour
{
	public void Main()
	{
	}
}
