/*
 * Forwards a UI click to the linked ToggleTextOptions. It steps forward when isNextButton is true
 * (the default) and back otherwise, and does nothing unless both the target and this object's
 * UIButton exist.
 */
using System;
using UnityEngine;

[Serializable]
public class ToggleTextButton : MonoBehaviour
{
	public ToggleTextButton()
	{
		isNextButton = true;
	}
	
	public ToggleTextOptions toggleObject;
	
	public bool isNextButton;
	
	private UIButton toggleButton;
	
	
	public virtual void Start()
	{
		toggleButton = (UIButton)GetComponent(typeof(UIButton));
	}
	
	public virtual void OnClick()
	{
		if (!toggleObject || !toggleButton)
		{
		}
		else
		{
			if (isNextButton)
			{
				toggleObject.NextTextOption();
			}
			else
			{
				toggleObject.PrevTextOption();
			}
		}
	}
	
}
