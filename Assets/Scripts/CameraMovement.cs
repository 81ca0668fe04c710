using UnityEngine;

public class CameraMovement : MonoBehaviour
{

	public GameObject target; 
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{ 
		// z = -10 keeps the camera in front of the 2D scene so the scene is in view.
		transform.position = target.transform.position + new Vector3(0, 0, -10); 
	}
}
