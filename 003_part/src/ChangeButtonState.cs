using UnityEngine;

[System.Serializable]
public class ChangeButtonState : MonoBehaviour {

	//this script is applied to the play/music/fx/pause button, and looks for a child sprite that contains a string of "active" and/or "inactive". Feed it one sprite that contains only "inactive" and the script will load the second sprite by replacing the word "inactive" with the word "active" with all thte rest of the sprite's name being the same.

	//it can also change a background sprite (if it is inactive, it remains inactive, and vice versa for active)

	//also, add different prefixes if sprites do not have "active"/"inactive" as part of their spritename, but something different

	public UISprite childBackground;
	public UISprite childIcon;

	public bool buttonActivated = false;
	public bool stateChangeable = false; //for host levels, music/fx only

	public string prefixActive = "active";
	public string prefixInactive = "inactive";

	public virtual void Start() {
	}
	public virtual void Update() {
	}

	public virtual void OnClick() {
		ToggleState();
	}

	public virtual void ToggleState() {
		// With stateChangeable false, every state change is ignored, including the flag, so the
		// sprites and buttonActivated stay as set in the inspector.
		if(stateChangeable == false) {
			return;
		}
		buttonActivated = !buttonActivated;
		// The sprites follow the flag when the button has a background or an icon.
		if (childBackground || childIcon) {
			if(buttonActivated == true) {
				MakeActive();
			}
			else {
				MakeInactive();
			}
		}
	}
	public virtual void MakeActive() {
		if(stateChangeable == false) {
			return;
		}
		buttonActivated = true;
		if (childBackground) {
			if(childBackground.spriteName.IndexOf(prefixInactive) >= 0) {//if it has it, cut off the inactive, and change it to active
				// Everything from the first "inactive" onward is replaced, so "btn_inactive_big"
				// becomes "btn_active" and any suffix is lost.
				childBackground.spriteName = childBackground.spriteName.Substring(0, childBackground.spriteName.IndexOf(prefixInactive)) + prefixActive;
			}
		}
		if (childIcon) {
			// Names holding only "active" are left alone, so calling this twice is harmless.
			if(childIcon.spriteName.IndexOf(prefixInactive) >= 0) {//if it has it, cut off the inactive, and change it to active
				childIcon.spriteName = childIcon.spriteName.Substring(0, childIcon.spriteName.IndexOf(prefixInactive)) + prefixActive;
			}
		}
	}
	public virtual void MakeInactive() {
		if(stateChangeable == false) {
			return;
		}
		buttonActivated = false;
		if (childBackground) {
			if(childBackground.spriteName.IndexOf(prefixInactive) >= 0) {//if it has it do nothing
				// This rewrites the name to itself up to and including "inactive", trimming any
				// trailing suffix.
				childBackground.spriteName = childBackground.spriteName.Substring(0, childBackground.spriteName.IndexOf(prefixInactive)) + prefixInactive;
			}
			else if(childBackground.spriteName.IndexOf(prefixActive) >= 0) {//if it has active, cut off the active, and change it to inactive
				childBackground.spriteName = childBackground.spriteName.Substring(0, childBackground.spriteName.IndexOf(prefixActive)) + prefixInactive;
			}
		}
		if (childIcon) {
			if(childIcon.spriteName.IndexOf(prefixInactive) >= 0) {//if it has it do nothing
				childIcon.spriteName = childIcon.spriteName.Substring(0, childIcon.spriteName.IndexOf(prefixInactive)) + prefixInactive;
			}
			else if(childIcon.spriteName.IndexOf(prefixActive) >= 0) {//if it has active, cut off the active, and change it to inactive
				childIcon.spriteName = childIcon.spriteName.Substring(0, childIcon.spriteName.IndexOf(prefixActive)) + prefixInactive;
			}
		}
	}
}
