using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DelayedGoToLevel : MonoBehaviour
{
	public int newLevel;
	public int newLevelTutorialOver;
	public bool doNothing = false;
	public GameObject loadingScreen;
	private bool waitForOnline;
	
	private GameObject gameMusicObject;
	
	void Start() {
		gameMusicObject = GameObject.Find("GameMusic");
	}
	
	void Update() {
		// Polled every frame so GoToLevelCR waits until pending saves and timestamp requests reach
		// zero.
		waitForOnline = (OnlineManager.saveSemaphore > 0 || OnlineManager.timeStampSemaphore > 0);
	}
	
	void OnClick () {
		// doNothing also works as a re-entry guard: repeated clicks start only one coroutine until
		// LoadLevel returns.
		if(doNothing) return;
		doNothing = true;
		OnlineManager.UpdateExperience();
		StartCoroutine(GoToLevelCR());
	}
	
	IEnumerator GoToLevelCR () {
		if(loadingScreen != null) loadingScreen.SetActive(true);
		while(waitForOnline) {
			yield return new WaitForSeconds(0.1f);
		}
	
		int currentlevel = Application.loadedLevel;
		switch(currentlevel)
		{
		// Only scene 0 computes a target; from any other scene newLevel keeps its inspector value.
		case 0:
			newLevel = 1;
			if(PlayerPrefs.HasKey(FirstVars.currentProfile + "LastScene")) {
				// any level where we have to select a gender after having played, goes to that gender
				newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "LastScene");
			}
			switch(newLevel) {
				case 2:
				case 3:
				case 8:
					if(PlayerPrefs.HasKey(FirstVars.currentProfile + "Gender")) {
						newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
					}
					break;
				case 4: // tutorial
				case 5: // boygirl with intro
				case 6: // Boy
				case 7: // Girl
				case 9: // web
					if(FirstVars.tutorialOver && PlayerPrefs.HasKey(FirstVars.currentProfile + "Gender")) {
						// if the player finished the tutorial, he has
						// to choose a gender now, so that would be the next step
						newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
					}
					break;
				default:
					// all other scenes are new player scenes, that
					// doesn't make sense here
					newLevel = 1;
					break;
			}
			// An empty avatar name always sends the player to scene 1, whatever was stored.
			if(Globals.AvatarName == string.Empty) newLevel = 1;
			break;
		default:
			Debug.Log("Level not supported.");
			break;
		}
		GameObject globals = GameObject.Find("Globals");
		// The current level is saved before the local save and the scene load.
		if(globals) globals.SendMessage("SaveCurrentLevelInst");
		if(gameMusicObject != null) gameMusicObject.SendMessage("SelectMusicByScene", newLevel, SendMessageOptions.DontRequireReceiver);
		SaveLoadManager.SaveLocal();
		
		Application.LoadLevel(newLevel);
		doNothing = false;
	}
}
