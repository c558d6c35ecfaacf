/*
 * On click, activates each object in showOnClicking and sends it OnStart, which receivers may
 * ignore. It then deactivates hideOnClicking, skipping null entries in both lists. Optionally it
 * sends Stop or Play to VoiceOverHandler.
 */
using System;
using UnityEngine;

[Serializable]
public class OpenClosePopup : MonoBehaviour {
	public GameObject[] showOnClicking;
	public GameObject[] hideOnClicking;
	public bool StopVoiceOverOnClick = false;
	public bool PlayMusicOnClick = false;

	public virtual void Start() {
	}

	public virtual void OnClick() {
		int i;
		Debug.Log("OnClick "+showOnClicking.Length);
		for(i=0;i<showOnClicking.Length;i++){
			if(showOnClicking[i]){
				Debug.Log("Name "+i+": "+showOnClicking[i].name);
				showOnClicking[i].SetActive(true);
				// OnStart is sent only after the object has been activated.
				showOnClicking[i].SendMessage("OnStart",SendMessageOptions.DontRequireReceiver);
			}
		}
		if(showOnClicking.Length>0 && showOnClicking[0])Debug.Log("Name: "+showOnClicking[0].name+" Active: "+showOnClicking[0].activeSelf);
		for(i=0;i<hideOnClicking.Length;i++){
			// Hiding runs after showing, so an object listed in both ends up inactive.
			if(hideOnClicking[i])hideOnClicking[i].SetActive(false);
		}
		if(StopVoiceOverOnClick){
			GameObject voiceObject = GameObject.Find("VoiceOverHandler");
			if(voiceObject) voiceObject.SendMessage("Stop");
		}
		if(PlayMusicOnClick){
			GameObject voiceObject2 = GameObject.Find("VoiceOverHandler");
			if(voiceObject2) voiceObject2.SendMessage("Play");
		}
	}

	public virtual void Main() {
	}
}
