/*
 * While this object is enabled the train stands still, and its earlier speed comes back when the
 * object is disabled.
 */
using UnityEngine;

public class StartStopTrain : MonoBehaviour {

	private float currentSpeed;
	
	void OnEnable()
	{
		currentSpeed = FirstVars.trainSpeed;
		FirstVars.trainSpeed = 0;
	}
	
	void OnDisable()
	{
		FirstVars.trainSpeed = currentSpeed;
	}
}
