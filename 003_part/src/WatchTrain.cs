/*
 * Turns the object each frame toward elTarget, using Slerp so each frame covers a Time.deltaTime ×
 * rotationSpeed share of the remaining angle.
 */
using System;
using UnityEngine;

[Serializable]
public class WatchTrain : MonoBehaviour
{
	public WatchTrain()
	{
		rotationSpeed = 1f;
	}
	
	public GameObject elTarget;
	
	public float rotationSpeed;
	
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		lookAt(elTarget);
	}
	
	public virtual void lookAt(GameObject targetObject)
	{
		Vector3 targetTemp = targetObject.transform.position + new Vector3(0, 0, 0);
		Quaternion targetRotation = Quaternion.LookRotation(targetTemp - transform.position);
		// At 60 fps and rotationSpeed 1, each frame closes about 1.7% of the gap. Slerp clamps t
		// at 1, so the object snaps onto the target once deltaTime × speed reaches 1.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
	}
	
	public virtual float distanceTo(GameObject myTarget)
	{
		return Vector3.Distance(transform.position, myTarget.transform.position);
	}
	
}
