/*
 * Drives a slider with the player's progress between currentMinXP and currentMaxXP, snapping to it
 * on Start and easing toward it every frame.
 */
using UnityEngine;

public class ExperienceUpdater : MonoBehaviour
{
	public float smoothness = 3.0f;

	// Use this for initialization
	void Start ()
	{
		Globals.Initialize ();
		UpdateSlider(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateSlider(true);
	}
	
	void UpdateSlider(bool smooth) {
		UISlider theSlider = GetComponent<UISlider>();
		if(theSlider) {
			// For example, min 100, max 200 and 150 XP give 0.5.
			float value = Mathf.Min(1.0f, Mathf.InverseLerp(Globals.currentMinXP, Globals.currentMaxXP, Globals.currentXP));
			if(smooth) {
				theSlider.sliderValue = Mathf.Lerp(theSlider.sliderValue, value, smoothness * Time.deltaTime);
			} else {
				theSlider.sliderValue = value;
			}
		}
	}
}
