/*
 * Rotates the object about Y in LateUpdate, using horizontal input when present and autoRotate
 * otherwise. Any input sets autoRotate to ±2, so spinning continues slowly in the last pushed
 * direction; X and Z angles are forced to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class Spinner : MonoBehaviour
{
	public Spinner()
	{
		rotateSpeed = 30f;
	}
	
	public float rotateSpeed;
	
	public float autoRotate;
	
	
	public virtual void LateUpdate()
	{
		float yaw = transform.eulerAngles.y;
		float speed = autoRotate;
		if (Input.GetAxis("Horizontal") != 0)
		{
			speed = Input.GetAxis("Horizontal");
			autoRotate = Mathf.Sign(speed) * 2;
		}
		yaw += speed * rotateSpeed * Time.deltaTime;
		transform.eulerAngles = new Vector3(0, yaw, 0);
	}
	
}
