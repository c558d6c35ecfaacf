/*
 * Gates the avatar screen on tutorial completion. Afterwards, it enables the listed buttons and
 * shows the play object. Before completion, it disables the buttons, hides the play object, shows
 * the first tutorial message and queues voice-overs 201 and 203.
 */
using System;
using UnityEngine;

[Serializable]
public class InitialAvatarSetup : MonoBehaviour {
	public UIButton[] disabledUIButtons;
	public GameObject goPlay;

	public virtual void Start() {
		if(FirstVars.tutorialOver){
			foreach(UIButton b in disabledUIButtons){
				if(b)b.isEnabled=true;
			}
			goPlay.SetActive(true);
		} else {
			goPlay.SetActive(false);
			foreach(UIButton b in disabledUIButtons){
                if (b) b.isEnabled = false;
            }
			((ShowTutorial)(gameObject.GetComponent(typeof(ShowTutorial)))).ShowTutMessage(null, 1);
			GameObject globalsObject = GameObject.Find("Globals");
			if(globalsObject){
				globalsObject.SendMessage("SetVoiceOver", 201);
				globalsObject.SendMessage("AddVoiceOver", 203);
			}
		} 
	}

	public virtual void Main() {
	}
}
