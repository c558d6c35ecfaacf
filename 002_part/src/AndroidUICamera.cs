/*
 * On Awake, stops this object's camera, if it has one, from clearing before it draws.
 */
using UnityEngine;

public class AndroidUICamera : MonoBehaviour {
	
	// Use this for initialization
	void Awake () 
	{
		Camera uiCam = gameObject.GetComponent<Camera>();

		if(uiCam)
			uiCam.clearFlags = CameraClearFlags.Nothing;
	}
}
