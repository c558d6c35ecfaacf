/*
 * Shows the textOptions entry at currentOption on this object's UILabel and steps through the
 * entries on request. After every change, the next and previous buttons are enabled only when a
 * further entry exists in that direction.
 */
using System;
using UnityEngine;

[Serializable]
public class ToggleTextOptions : MonoBehaviour
{
	public ToggleTextOptions()
	{
	}
	
	public string[] textOptions;
	
	public int currentOption;
	
	public UIButton nextButton;
	
	public UIButton prevButton;
	
	
	private UILabel textLabel;
	
	
	public virtual void Start()
	{
		textLabel = (UILabel)GetComponent(typeof(UILabel));
		// Text and button states are set only when the starting index is inside the array.
		if (textLabel && (textOptions != null && currentOption < textOptions.Length) && currentOption >= 0)
		{
			textLabel.text = textOptions[currentOption];
			if (nextButton)
			{
				nextButton.isEnabled = IsNextTextOption();
			}
			if (prevButton)
			{
				prevButton.isEnabled = IsPrevTextOption();
			}
		}
	}
	
	/// <summary>
	/// There is no bounds check here; currentOption stays in range only while callers respect the
	/// button states set after each step.
	/// </summary>
	public virtual void NextTextOption()
	{
		if (textLabel)
		{
			currentOption++;
			textLabel.text = textOptions[currentOption];
			if (nextButton)
			{
				nextButton.isEnabled = IsNextTextOption();
			}
			if (prevButton)
			{
				prevButton.isEnabled = IsPrevTextOption();
			}
		}
	}
	
	public virtual void PrevTextOption()
	{
		if (textLabel)
		{
			currentOption--;
			textLabel.text = textOptions[currentOption];
			if (nextButton)
			{
				nextButton.isEnabled = IsNextTextOption();
			}
			if (prevButton)
			{
				prevButton.isEnabled = IsPrevTextOption();
			}
		}
	}
	
	public virtual bool IsNextTextOption()
	{
		// With 3 options, next is possible at indices 0 and 1 but not at 2.
		return textOptions != null && currentOption >= 0 && currentOption < textOptions.Length - 1;
	}
	
	public virtual bool IsPrevTextOption()
	{
		return textOptions != null && currentOption >= 0 && currentOption > 0;
	}
	
}
