/*
 * Moves a 2D rigidbody from an on-screen joystick. It raises the horizontal speed to at least
 * joystick × WalkSpeed in the pushed direction and faces left by rotating 180° on Y. It jumps when
 * the stick is pushed up while grounded, damps horizontal speed, and keeps x at least 20 units
 * from either world edge.
 */
using UnityEngine;

public class MovementControls : MonoBehaviour
{	
	public float WalkSpeed;
	public float JumpPower;
	public EasyJoystick Joystick;
	public Animator Anim;
	
	private bool onGround;
	
	public Vector2 Jump(Vector2 vel)
	{
		vel.y = JumpPower;
		
		return vel;		
	}
	
	// Update is called once per frame
	public void Update ()
	{
		Vector2 joystick = Joystick.JoystickAxis;
		Vector2 vel = this.GetComponent<Rigidbody2D>().velocity;
		bool isMoving = false;
	
		float walkVel = joystick.x * WalkSpeed;
		
		if(joystick.x > 0)
		{
			// This only raises speed toward walkVel, so faster motion in the same direction is
			// kept.
			if(vel.x < walkVel)
				vel.x = walkVel;
			transform.eulerAngles = new Vector3(0,0,0);
			isMoving = true;
		}
		
		if(joystick.x < 0)
		{
			if(vel.x > walkVel)
				vel.x = walkVel;
			transform.eulerAngles = new Vector3(0,180,0);
			isMoving = true;
		}
	
		if(joystick.y > 0.2F && onGround)
		{
			vel = Jump(vel);	
		}
		
		Anim.SetBool("isWalking", isMoving);
		
		// Removes 10 × deltaTime of the horizontal speed each frame, about 17% at 60 fps.
		float dist = 10 * vel.x * Time.deltaTime;
		vel.x -= dist;
		
		this.GetComponent<Rigidbody2D>().velocity = vel;
		
		Vector3 pos = transform.position;
		if(pos.x < 20) {
			pos.x = 20;
		}
		if(pos.x > Terrain.worldWidth - 20) {
			pos.x = Terrain.worldWidth - 20;
		}
		transform.position = pos;
		
		// Cleared every frame, so a jump works only if OnTriggerStay2D reported a contact during
		// physics since the last Update.
		onGround = false;
	}
	
	public void OnTriggerStay2D(Collider2D info)
	{
		onGround = true;
	}
}
