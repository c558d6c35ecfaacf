/*
 * Maps a numeric amount onto the renderer material's _Cutoff value so the circle shows progress
 * between startAmount and endAmount.
 */
using System;
using UnityEngine;

[Serializable]
public class ProgressCircle : MonoBehaviour
{
	public ProgressCircle()
	{
		startAmount = 0.1f;
		endAmount = 100;
		currentAmount = 75;
	}
	
	public float startAmount;
	
	public float endAmount;
	
	public float currentAmount;
	
	
	public virtual void setAmount(float newAmount)
	{
		currentAmount = newAmount;
		// InverseLerp runs from endAmount to startAmount, so the result falls as the amount grows
		// and clamps to 0..1; with the defaults 0.1 and 100, an amount of 75 gives
		// (75-100)/(0.1-100) ≈ 0.25.
		GetComponent<Renderer>().material.SetFloat("_Cutoff", Mathf.InverseLerp(endAmount, startAmount, currentAmount));
	}
	
}
