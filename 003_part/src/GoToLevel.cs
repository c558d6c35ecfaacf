/*
 * Implements a menu button and a scene-leaving action. The xMouse handlers scale the button
 * relative to its starting size, and Activate/Deactivate switch input handling and half
 * transparency. xMouseUp loads newLevel directly, with two substitutions. OnClick picks the
 * destination from the current scene, the tutorial state and stored profile keys, saves state, and
 * then loads the scene.
 */
using System;
using UnityEngine;

[Serializable]
public class GoToLevel : MonoBehaviour {
	public int newLevel;
	public int newLevelTutorialOver;
	public bool doNothing;
	Vector3 originalScale;
	GameMusic linkToGameMusicScript;

	public virtual  void  Start (){
		GameObject gameMusicObject;
		gameMusicObject = GameObject.Find("GameMusic");
		if(gameMusicObject)linkToGameMusicScript = GameObject.Find("GameMusic").GetComponent<GameMusic>();
		// Captured once, so hover and press scales stay relative to it and never compound.
		originalScale = transform.localScale;
	}

	public virtual  void Activate (){
		doNothing = false;
		Color c = GetComponent<Renderer>().material.color;
		c.a = 1;
		GetComponent<Renderer>().material.color = c;		
	}

	public virtual void Deactivate () {
		doNothing = true;
		Color c = GetComponent<Renderer>().material.color;
		c.a = 0.5f;
		GetComponent<Renderer>().material.color = c;		
	}
	public virtual  void  xMouseDown (){
		if(doNothing)return;
		transform.localScale = originalScale*0.9f;
	}

	public virtual  void  xMouseStillDown (){
		if(doNothing)return;
		transform.localScale = originalScale*0.9f;
	}

	public virtual  void  xMouseLeave (){
		if(doNothing)return;
		transform.localScale = originalScale;
	}

	public virtual  void  xMouseOver (){
		if(doNothing)return;
		transform.localScale = originalScale*1.1f;
	}

	public virtual  void  xMouseUp (){
		if(doNothing)return;
		// -2 means "use the stored Gender value as the scene index". The field is overwritten, so
		// later clicks go straight to that scene.
		if(newLevel == -2){
			newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
		}
		else if(FirstVars.tutorialOver && newLevelTutorialOver>0){
			newLevel = newLevelTutorialOver;
		}
		if(GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();		
		if(linkToGameMusicScript)linkToGameMusicScript.SelectMusicByScene(newLevel);
		Application.LoadLevel(newLevel);
	}

	public virtual void OnClick(){
		if(doNothing)return;
		// Blocks repeat clicks while this handler runs. It is cleared at the end.
		doNothing = true;
		int levelOn = Application.loadedLevel;
		if(levelOn==0){
			newLevel = 1;
			if(PlayerPrefs.HasKey(FirstVars.currentProfile + "LastScene")){
				newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "LastScene");
			}
			// Maps the last scene: 2, 3 and 8 go to the Gender scene if one is stored, 5 does so
			// only after the tutorial, 4/6/7/9 are kept, and anything else becomes 1. For example,
			// a stored 12 loads scene 1.
			switch(newLevel){
				case 2:
				case 3:
				case 8:
					if(PlayerPrefs.HasKey(FirstVars.currentProfile + "Gender")){
						newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
					}
					break;
				case 4:
				case 6:
				case 7:
				case 9:
					break;
				case 5:
					if(FirstVars.tutorialOver && PlayerPrefs.HasKey(FirstVars.currentProfile + "Gender")){
						newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
					}
					break;
				default:
					newLevel = 1;
					break;
			}
		}
		else if(levelOn==2 || levelOn==3){
			if(!FirstVars.tutorialOver){
				if(PlayerPrefs.HasKey(FirstVars.currentProfile + "LastScene")){
					newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "LastScene");
				}
				// Before the tutorial ends, a target below 4, or equal to 5 or 8, is replaced by
				// 9. A stored 3 loads 9, while 6 stays 6.
				if(newLevel <4 || newLevel==5 || newLevel==8)newLevel=9;
			}
			else{
				newLevel = 8;
			}
		}
		else if(levelOn==8){
			// Leaving scene 8 goes to the stored Gender scene, or to 5 when none is stored. A
			// target of 5 is kept as it is.
			if(newLevel != 5){
				if(PlayerPrefs.HasKey(FirstVars.currentProfile + "Gender")){				
					newLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
				}
				else{
					newLevel = 5;
				}
			}
			SaveLoadManager.SaveTracks();
			GameObject globalScripts;
			globalScripts = GameObject.Find("GlobalScripts");
			if(globalScripts){
				globalScripts.SendMessage("SaveQuestState", SendMessageOptions.DontRequireReceiver);
				if(!FirstVars.trainOnStation){
					GameObject of;
					of = GameObject.Find("Train");
					if(of){
						GoNextTargetBendy currentSprinter = GameObject.Find("Train").GetComponent<GoNextTargetBendy>();
						PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastTrainPosX", of.transform.position.x);
						PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastTrainPosZ", of.transform.position.z);
						// LoadProfile reads these keys back. Going through GetRotation saves the
						// final yaw even when a spin is in progress.
						PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastTrainPosRot", currentSprinter.GetRotation().eulerAngles.y);
					}
				}
			}
		}
		
		GameObject globalsObject = GameObject.Find("Globals");
		if(globalsObject) globalsObject.SendMessage("SaveCurrentLevelInst");
		if(linkToGameMusicScript)linkToGameMusicScript.SelectMusicByScene(newLevel);
		SaveLoadManager.SaveLocal();
		Application.LoadLevel(newLevel);
		doNothing = false;
	}

	public virtual void Main() {
	}
}
