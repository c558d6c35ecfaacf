/*
 * Time resumes at Start; a click sends Deactivate to the top camera and freezes time.
 */
using UnityEngine;

public class ButtonPause : MonoBehaviour 
{
	public Camera TopCamera;

	void Start () 
	{
		Time.timeScale = 1.0f;
	}

	void OnClick()
	{
		TopCamera.SendMessage("Deactivate", 1, SendMessageOptions.DontRequireReceiver);
		Time.timeScale = 0.0f;
	}
}
