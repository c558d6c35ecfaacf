/*
 * Keeps this object's UILabel showing the track count as available/max, rewriting the text only
 * when FirstVars.currentTracksPossible changes.
 */
using System;
using UnityEngine;

[Serializable]
public class UpdateTrackTileInfo : MonoBehaviour
{
	public UpdateTrackTileInfo()
	{
	}
	
	private UILabel uilabelscript;
	
	private int currentCount;
	
	
	public virtual void Start()
	{
		uilabelscript = (UILabel)transform.GetComponent(typeof(UILabel));
	}
	
	public virtual void Update()
	{
		int nowAvailable = FirstVars.currentTracksPossible;
		// currentCount starts at 0, so an initial count of 0 leaves the label untouched, and a
		// change to the maximum alone does not refresh it.
		if (nowAvailable != currentCount)
		{
			currentCount = nowAvailable;
			uilabelscript.text = currentCount + "/" + FirstVars.maxTracksPossible;
		}
	}
	
}
