using System;
using UnityEngine;

/// <summary>
/// Moves the emitter toward starTargetObject, mapped into the main camera's world, until within one
/// unit of it, then stops the particle system.
/// </summary>
[Serializable]
public class ParticleStars : MonoBehaviour
{
	public ParticleStars()
	{
	}

	public float initialYVelocity;
	
	public float slowDown;
	
	public GameObject starTargetObject;
	
	public float initialVelocityToTarget;
	
	public float speedUpToTarget;
	
	public float maxSpeed;
	
	public float delayMoveToTarget;
	
	public Camera GUICamera;
	
	public Camera MainCamera;
	
	private float currentYVelocity;
	
	private float currentVelocityToTarget;
	
	private Vector3 directionVector;
	
	private float currentMovementDelay;
	
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		if (!GetComponent<ParticleSystem>().isPlaying)
		{
		}
		else
		{
			// The target is mapped through GUICamera's viewport into MainCamera's world at the
			// emitter's own depth, so a GUI-space target lines up on screen.
			Vector3 worldLocation = new Vector3(starTargetObject.transform.position.x, starTargetObject.transform.position.y, transform.position.z);
			Vector3 vectorCoords = GUICamera.WorldToViewportPoint(worldLocation);
			Vector3 worldUnits = new Vector3(vectorCoords.x, vectorCoords.y, transform.position.z - MainCamera.transform.position.z);
			Vector3 worldCoord = MainCamera.ViewportToWorldPoint(worldUnits);
			// Only x and y are taken; z is kept so the depth used in the mapping stays fixed.
			Vector3 mappedTarget = new Vector3(worldCoord.x, worldCoord.y, transform.position.z);
			// Flight ends once within one world unit of the mapped target; at that point the stars
			// are stopped.
			if (Vector3.Distance(transform.position, mappedTarget) >= 1)
			{
				currentYVelocity -= currentYVelocity * slowDown * Time.deltaTime;
				// Movement waits delayMoveToTarget seconds after each trigger before following the
				// target.
				if (currentMovementDelay <= 0)
				{
					if (currentVelocityToTarget < maxSpeed)
					{
						// Growth is proportional to the current value, so a zero start would never
						// grow; the trigger step keeps the start above zero.
						currentVelocityToTarget += currentVelocityToTarget * speedUpToTarget * Time.deltaTime;
					}
					directionVector = mappedTarget - transform.position;
					// The step never goes past the mapped target.
					float step = Mathf.Min(currentVelocityToTarget * Time.deltaTime, directionVector.magnitude);
					directionVector.Normalize();
					transform.position += directionVector * step;
				}
				else
				{
					currentMovementDelay -= Time.deltaTime;
				}
			}
			else
			{
				stopStars();
			}
		}
	}
	
	
	public virtual void triggerStarsFromPos(Vector3 posObject, int starIntensity)
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(posObject, null))
		{
			return;
		}
		// A burst already playing is never restarted or moved.
		if (GetComponent<ParticleSystem>().isPlaying)
		{
			return;
		}
		transform.position = posObject;
		// Intensity outside 0 to 20 falls back to 5 particles per second.
		if (starIntensity <= 20 && starIntensity >= 0)
		{
			GetComponent<ParticleSystem>().emissionRate = starIntensity;
		}
		else
		{
			int myStarIntensity = 5;
			GetComponent<ParticleSystem>().emissionRate = myStarIntensity;
		}
		// Negative rates are clamped to zero.
		if (!(slowDown >= 0))
		{
			slowDown = 0;
		}
		if (!(speedUpToTarget >= 0))
		{
			speedUpToTarget = 0;
		}
		currentYVelocity = initialYVelocity;
		// A non-positive start speed becomes 0.01 so the proportional speed-up can still take
		// effect.
		if (initialVelocityToTarget > 0)
		{
			currentVelocityToTarget = initialVelocityToTarget;
		}
		else
		{
			currentVelocityToTarget = 0.01f;
		}
		currentMovementDelay = delayMoveToTarget;
		GetComponent<ParticleSystem>().Play();
	}
	
	public virtual void stopStars()
	{
		GetComponent<ParticleSystem>().Stop();
	}
	
}
