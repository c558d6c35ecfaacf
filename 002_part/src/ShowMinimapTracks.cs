/*
 * Each time it is enabled, waits 0.2 seconds, then turns the minimap camera on, renders one frame
 * and turns the camera off again.
 */
using UnityEngine;
using System.Collections;

public class ShowMinimapTracks : MonoBehaviour {
	public Camera minimapCam;
	
	private void OnEnable()
	{
		StartCoroutine (LateRendering ());
	}

	private IEnumerator LateRendering() //bad solution, but works
	{
		yield return new WaitForSeconds(0.2f);
		minimapCam.enabled = true;
		minimapCam.transform.gameObject.SetActive (true);
		minimapCam.Render ();
		minimapCam.enabled = false;
		minimapCam.transform.gameObject.SetActive (false);
	}

}
