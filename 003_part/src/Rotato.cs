/*
 * Spins the object one degree per frame about the axis chosen by rotationAxis: 0 for X, 1 for Y
 * and 2 (the default) for Z; any other value leaves it still, and the speed depends on frame rate.
 */
using System;
using UnityEngine;

[Serializable]
public class Rotato : MonoBehaviour
{
	public Rotato()
	{
		rotationAxis = 2;
	}
	
	public int rotationAxis;
	
	
	public virtual void Start()
	{
	}
	
	public virtual void SpinAroundX()
	{
		transform.Rotate(1, 0, 0);
	}
	
	public virtual void SpinAroundY()
	{
		transform.Rotate(0, 1, 0);
	}
	
	public virtual void SpinAroundZ()
	{
		transform.Rotate(0, 0, 1);
	}
	
	public virtual void Update()
	{
		if (rotationAxis == 0)
		{
			SpinAroundX();
		}
		else
		{
			if (rotationAxis == 1)
			{
				SpinAroundY();
			}
			else
			{
				if (rotationAxis == 2)
				{
					SpinAroundZ();
				}
			}
		}
	}
	
}
