/*
 * Turns the object about its Y axis while Fire1 is held with at most one touch, by an amount that
 * grows with the horizontal distance from where the press began.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateOnMouse : MonoBehaviour
{
	public RotateOnMouse()
	{
	}
	
	public Vector3 mouseDownLoc;
	
	
	public virtual void Start()
	{
		mouseDownLoc = Vector3.zero;
	}
	
	public virtual void Update()
	{
		if (Input.GetButtonDown("Fire1") && Input.touchCount <= 1)
		{
			mouseDownLoc = Input.mousePosition;
		}
		if (Input.GetButtonUp("Fire1") && Input.touchCount <= 1)
		{
			mouseDownLoc = Vector3.zero;
		}
		if (!Input.GetButton("Fire1") || Input.touchCount > 1)
		{
		}
		else
		{
			// A zero vector means no press start was recorded, so no rotation is applied.
			if (mouseDownLoc == Vector3.zero)
			{
				return;
			}
			Vector3 mouseDiff = Input.mousePosition - mouseDownLoc;
			// The offset is measured from the fixed press point and applied every frame, so
			// holding 100 pixels to the right turns -1 degree per frame.
			transform.Rotate(new Vector3(0, mouseDiff.x * -0.01f, 0));
		}
	}
	
}
