/*
 * A click asks the CameraController, fetched from the main camera at Start, to switch to its next
 * camera.
 */
using UnityEngine;

public class ButtonToggleCamera : MonoBehaviour 
{
	public Camera MainCamera;
	private CameraController cameraController;
	
	// Use this for initialization
	void Start () 
	{
		cameraController = MainCamera.GetComponent<CameraController>();
	}
	
	void OnClick () 
	{
		cameraController.NextCamera();	
	}
}
