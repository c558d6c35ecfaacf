/*
 * Shows or hides a set of objects as a single on/off setting and saves the choice in PlayerPrefs
 * under the current profile plus attributeName. When reloader is set, Start reads the saved value
 * back and applies it. The mouse handlers shrink or grow the object for press and hover feedback,
 * and a release flips the setting, applies it and saves it. A whichOne of -1 turns off all of
 * this.
 */
using UnityEngine;

[System.Serializable]
public class ToggleAttribute : MonoBehaviour {
	public string attributeName = "Hair";
	public GameObject[] attributes;
	public int attributeToShow;
	public bool reloader;
	public int whichOne;
	/// <summary>
	/// Kept so the press and hover scales are always taken from the starting size and never build
	/// on each other.
	/// </summary>
	private Vector3 originalScale;

	public void Start(){
		originalScale = transform.localScale;
		if (reloader){
			// If nothing is saved under this key, the value set in the Inspector stays.
			attributeToShow = PlayerPrefs.GetInt(FirstVars.currentProfile+attributeName, attributeToShow);
			showAttributeOrNot();
		}
	}

	public void xMouseDown(){
		if (whichOne == -1) return;
		transform.localScale = originalScale * 0.9f;
	}

	public void xMouseStillDown(){
		if (whichOne == -1) return;
		transform.localScale = originalScale * 0.9f;
	}

	public void xMouseLeave(){
		if (whichOne == -1) return;
		transform.localScale = originalScale;
	}

	public void xMouseOver(){
		if (whichOne == -1) return;
		transform.localScale = originalScale * 1.1f;
	}

	public void showAttributeOrNot(){
		if (whichOne == -1) return;
		// Only 0 hides the objects; any other value shows them.
		if (attributeToShow == 0){
			foreach (GameObject o in attributes)
				o.SetActive(false);
		} else {
			foreach (GameObject o in attributes)
				o.SetActive(true);			
		}
	}

	public void xMouseUp(){
		if (whichOne == -1) return;
		transform.localScale = originalScale;
		// Any value other than 1, such as 0 or 2, becomes 1.
		if (attributeToShow == 1) attributeToShow = 0;
		else attributeToShow = 1;
		showAttributeOrNot();
		PlayerPrefs.SetInt(FirstVars.currentProfile+attributeName, attributeToShow);
	}
}
