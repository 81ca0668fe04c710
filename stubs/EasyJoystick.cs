// Stand-in for the EasyTouch asset's on-screen joystick, which can't be had here: only the axis the
// scripts read, set by the touch input (in example/, the stick command).
using UnityEngine;

public class EasyJoystick : MonoBehaviour {
	/// <summary>Where the stick is held, -1 to 1 on each axis.</summary>
	public Vector2 JoystickAxis;
}
