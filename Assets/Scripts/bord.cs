/*
 * On Start, moves the object to a bottom screen corner chosen by type, eight units in front of the
 * camera tagged MainCamera.
 */
using UnityEngine;

[System.Serializable]
public partial class bord : MonoBehaviour {
	public Camera cam;
	// 1: the bottom-left corner of the screen, 2: the bottom-right.
	public int type;
	    public void Start() 
		{
        // Replaces any camera assigned in the inspector.
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        // Any other type leaves the position unchanged.
        if (type == 1)            this.transform.position = cam.ScreenToWorldPoint(new Vector3(0, 0, 8));
        else if (type == 2) this.transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width, 0, 8));
    }
	public void Main () {
	}
}
