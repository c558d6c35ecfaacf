/*
 * Handles a gender choice button, whose hover and press change its scale. Releasing or clicking
 * stores the choice under the current profile, sets the label and shows the backdrop. goNow loads
 * the chosen scene after telling GameMusic about it.
 */
using UnityEngine;

[System.Serializable]
public class ChooseSex : MonoBehaviour {
	public bool isMale = true;
	public UILabel theText;
	public int nextLevelNumber = -1; //set this if you want to go to a level other than the next one
	public GameObject backdrop;
	Vector3 originalScale;
	
	private GameMusic linkToGameMusicScript;
	
	public virtual void Start() {
		if(GameObject.Find("GameMusic")) {
			// This stays null when no GameMusic object exists, so goNow then loads without
			// selecting music.
			linkToGameMusicScript = (GameMusic)GameObject.Find("GameMusic").GetComponent(typeof(GameMusic));
		}
		

		// Saved before any scaling, so hover and press sizes are relative to it.
		originalScale = transform.localScale;
	}
	
	public virtual void xMouseDown() {
		transform.localScale = originalScale*0.9f;
	}
	
	public virtual void xMouseStillDown() {
		transform.localScale = originalScale*0.9f;
	}
	
	public virtual void xMouseLeave() {
		transform.localScale = originalScale;
	}
	
	public virtual void xMouseOver() {
		transform.localScale = originalScale*1.1f;
	}
	
	public virtual void xMouseUp() {
		transform.localScale = originalScale;
		if(isMale) {
			// Male stores 2 and female stores 3, keyed by profile name plus Gender.
			PlayerPrefs.SetInt(FirstVars.currentProfile + "Gender", 2);
			theText.text = "Paul";
		}
		else { //female
			PlayerPrefs.SetInt(FirstVars.currentProfile + "Gender", 3);
			theText.text = "Paula";
		}
		backdrop.SetActive(true);
	}
	
	public virtual void goNow() {
		if(nextLevelNumber == -1) { //goto next level as default
			if(linkToGameMusicScript) {
				// Music is chosen for the scene index before the load starts: from scene 4, both
				// calls use 5.
				linkToGameMusicScript.SelectMusicByScene(Application.loadedLevel + 1);
			}
			Application.LoadLevel(Application.loadedLevel + 1);
		}
		else {
			if(linkToGameMusicScript) {
				linkToGameMusicScript.SelectMusicByScene(nextLevelNumber);
			}
			Application.LoadLevel(nextLevelNumber);
		}
	}
	
	public virtual void OnClick() {
		if(isMale) {
			PlayerPrefs.SetInt(FirstVars.currentProfile + "Gender", 2);
			theText.text = "Paul";
		}
		else { //female
			PlayerPrefs.SetInt(FirstVars.currentProfile + "Gender", 3);
			theText.text = "Paula";
		}
		backdrop.SetActive(true);
	}
}
