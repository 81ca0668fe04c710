/*
 * Drives the walk animation and the facing direction from how far the transform moved since the
 * previous frame.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour {

	public Animator Anim;
	private Vector3 lastPos;

	void Start () {
		lastPos = transform.position;
	}
	
	void Update () {
		var velocity = transform.position - lastPos;
		lastPos = transform.position;
		Anim.SetBool("isWalking", Mathf.Abs(velocity.x) > 0.0001);
		// Moves within the threshold keep the last facing.
		if (velocity.x > 0.0001) {
			transform.eulerAngles = new Vector3(0,0,0);
		}
		if (velocity.x < -0.0001) {
			transform.eulerAngles = new Vector3(0,180,0);
		}
	}
}
