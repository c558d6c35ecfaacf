/*
 * Only stores Inspector references to a train, top, train and station cameras, track-building
 * buttons and a doNothing flag; it defines no methods.
 */
using System;
using UnityEngine;

[Serializable]
public class ToggleTrain : MonoBehaviour
{
	public ToggleTrain()
	{
	}
	
	public GameObject train;
	
	public bool doNothing;
	
	public GameObject topCam;
	
	public GameObject topCamGUI;
	
	public GameObject trainCam;
	
	public GameObject trainCam2;
	
	public GameObject stationCamera1;
	
	public GameObject stationCamera2;
	
	public GameObject stationCamera3;
	
	public GameObject stationCamera4;
	
	private int currentCam;
	
	private Vector3 originalScale;
	
	public createBlock[] trackButtons;
	
}
