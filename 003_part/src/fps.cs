/*
 * Displays frames per second, recomputed every updateInterval seconds of real time from the frames
 * counted since the last recompute, and drawn as a label with two decimals.
 */
using System;
using UnityEngine;

[Serializable]
public class fps : MonoBehaviour
{
	public fps()
	{
		updateInterval = 0.5f;
	}
	
	public float updateInterval;
	
	private double lastInterval;
	
	private int frames;
	
	private float currentFps;
	
	
	public virtual void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	
	public virtual void OnGUI()
	{
		GUILayout.Label(string.Empty + currentFps.ToString("f2"));
	}
	
	public virtual void Update()
	{
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow <= lastInterval + updateInterval)
		{
		}
		else
		{
			// For example, 31 frames over 0.52 s gives 59.62; realtimeSinceStartup keeps the
			// measurement independent of timeScale.
			currentFps = (float)(frames / (timeNow - lastInterval));
			frames = 0;
			lastInterval = timeNow;
		}
	}
	
}
