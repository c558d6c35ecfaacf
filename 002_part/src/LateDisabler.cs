/*
 * Deactivates its GameObject secondsToWait seconds after each enable; OnEnable restarts the count,
 * so every activation gets the full delay.
 */
using UnityEngine;

public class LateDisabler : MonoBehaviour // LateDisabler.cs
{	
	public float secondsToWait;
	private float secondsElapsed = -1.0f;
	
	//--------------------------------------------------------------------------------------------------
	void OnEnable()
	{
		secondsElapsed = 0.0f;
	}
	
	//--------------------------------------------------------------------------------------------------
	void Update()
	{
		if(secondsElapsed >= 0.0f)
		{
			secondsElapsed += Time.deltaTime;
			if(secondsElapsed >= secondsToWait)
			{
				this.gameObject.SetActive(false);
			}
		}
	}
}
