/*
 * Scrolls the material's texture horizontally. With waveyMotion, the offset swings as a sine
 * between -distance and +distance; otherwise it grows steadily by scrollSpeed per second.
 */
using System;
using UnityEngine;

[Serializable]
public class Water : MonoBehaviour
{
	public Water()
	{
		waveyMotion = true;
		scrollSpeed = 0.5f;
		distance = 1f;
	}
	
	public bool waveyMotion;
	
	public float scrollSpeed;
	
	public float distance;
	
	private Material thisMaterial;
	
	
	public virtual void Start()
	{
		thisMaterial = GetComponent<Renderer>().material;
	}
	
	public virtual void Update()
	{
		float offset = Time.time * scrollSpeed;
		if (waveyMotion)
		{
			// With the defaults, one full swing takes 2π / 0.5 ≈ 12.6 seconds and reaches one
			// texture width each way.
			offset = Mathf.Sin(Time.time * scrollSpeed) * distance;
		}
		thisMaterial.mainTextureOffset = new Vector2(offset, 0);
	}
	
	public virtual void OnApplicationQuit()
	{
		thisMaterial.mainTextureOffset = new Vector2(0, 0);
	}
	
}
