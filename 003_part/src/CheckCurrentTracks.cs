/*
 * A click asks ClickAndDrag to run CheckTrackLimit with false.
 */
using UnityEngine;

[System.Serializable]
public class CheckCurrentTracks : MonoBehaviour {
	public ClickAndDrag cam;
	
	public virtual void OnClick()
	{
		cam.CheckTrackLimit(false);
	}
}
