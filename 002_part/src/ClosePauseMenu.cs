/*
 * A click sends Activate to the top camera and resumes time.
 */
using UnityEngine;

public class ClosePauseMenu : MonoBehaviour 
{
	public Camera TopCamera;
	
	void OnClick()
	{
		TopCamera.SendMessage("Activate", 1, SendMessageOptions.DontRequireReceiver);
		Time.timeScale = 1.0f;
	}
}
