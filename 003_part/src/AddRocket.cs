/*
 * Shows or hides the rocket object once at start, depending on whether the current profile's
 * TrainBack preference is 1; any other or missing value hides it.
 */
using System;
using UnityEngine;

[Serializable]
public class AddRocket : MonoBehaviour
{
	public AddRocket()
	{
	}
	
	public GameObject rocket;
	
	
	public virtual void Start()
	{
		if (PlayerPrefs.GetInt(FirstVars.currentProfile + "TrainBack", 0) == 1)
		{
			rocket.SetActive(true);
		}
		else
		{
			rocket.SetActive(false);
		}
	}
	
	public virtual void Update()
	{
	}
	
}
