/*
 * Prepares each scene from the current profile's PlayerPrefs, where every key starts with
 * FirstVars.currentProfile. Start first runs shared setup: save manager, sound volumes, hidden
 * no-go renderers, Globals and a track reset. It then reads the stored TutorialStep to decide
 * whether the tutorial is over, and branches on the scene's build index. Listed scenes advance
 * TutorialStep while the tutorial runs and record themselves as the last scene. Scenes 4, 6, 7 and
 * 8 also initialize GridManager. Scene 8 ends the tutorial, loads tracks and moves this object,
 * the camera, to the train's saved position or last station.
 */
using System;
using UnityEngine;

public class InitializeScene : MonoBehaviour//InitializeScene.cs
{
	void Start()
	{		
		// SaveLoadManager Initialieren
		SaveLoadManager.Initialize();		
		// Soundvolumen laden
		InitializeSound();
		// NoGoAreas unsichtbar machen
		InitializeMeshCollider();
		Globals.Initialize();
		// Gridding: alle Tracks resetten
		GridManager.ResetAllTracks();
		// DEbug stuff
		if((FirstVars.debug == true) && (FirstVars.debugSkipTutorial == true) )
		{
			// A stored step below zero marks a finished tutorial, so this makes the check below
			// set tutorialOver to true.
			PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", -1);
		}
		//-----
		if(PlayerPrefs.HasKey(FirstVars.currentProfile + "TutorialStep"))
		{
			// Without a stored TutorialStep key, tutorialOver keeps whatever FirstVars already
			// holds; a stored -1 gives true, a stored 3 gives false.
			if(PlayerPrefs.GetInt(FirstVars.currentProfile + "TutorialStep") < 0)
			{
				FirstVars.tutorialOver = true;
			}
			else
			{
				FirstVars.tutorialOver = false;
			}
		}
		
		// TutorialStep setzen
		switch(Application.loadedLevel)
		{
		// Build index 0, and any index not listed, changes nothing, so those scenes never become
		// the recorded LastScene.
		case 0:
			break;
		case 1:
			// The step follows the case, not the build index: 1 writes 1, 2 and 3 write 2, 9
			// writes 3, 4 writes 4, 6 writes 5, 7 writes 6 and 5 writes 7.
			if(FirstVars.tutorialOver == false)
			{
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 1);
			}
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			
			break;
		case 2:
			if(FirstVars.tutorialOver == false)
			{
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 2);
			}			
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			
			
			break;
		case 3:
			if(FirstVars.tutorialOver == false)
			{
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 2);
			}			
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			
			
			break;
		case 9:
			// Like the other scenes, only while the tutorial runs, so a finished profile keeps its -1.
			if(FirstVars.tutorialOver == false)
			{
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 3);
			}
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			
			break;
		// Scenes 4, 6 and 7 build the grid and refill the allowed track count to its maximum on
		// every visit.
		case 4:
			// Gridding initialisieren
			GridManager.Initialize();
			// Maximale Anzahl an Gebäuden
			FirstVars.currentTracksPossible = FirstVars.maxTracksPossible;
			
			if(FirstVars.tutorialOver == false)
			{
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 4);
			}
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			break;
		case 6:
			// Gridding initialisieren
			GridManager.Initialize();
			// Maximale Anzahl an Gebäuden
			FirstVars.currentTracksPossible = FirstVars.maxTracksPossible;
			
			if(FirstVars.tutorialOver == false)
			{
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 5);
			}
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			break;
		case 7:
			// Gridding initialisieren
			GridManager.Initialize();
			// Maximale Anzahl an Gebäuden
			FirstVars.currentTracksPossible = FirstVars.maxTracksPossible;
			
			if(FirstVars.tutorialOver == false)
			{
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 6);
			}
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			break;
		case 5:
			if(FirstVars.tutorialOver == false)
			{
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 7);
			}
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			
			break;
		case 8:
		
			// The flag and the stored -1 are set together, so this block runs only on the first
			// visit to scene 8 while the tutorial is still running.
			if(FirstVars.tutorialOver == false)
			{
				FirstVars.tutorialOver = true;
				PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", -1);
				
				// alle Tracks löschen speichern, damit der Spieler keine andere Tracks machen kann
				TrackRecorder.ResetAllTracks();
			}
			
			
			// Gridding initialisieren
			GridManager.Initialize();
			// Grid and tracks are set up before the train checks below, which ask GridManager
			// whether the saved spot lies in the grid and holds a track.
			InitializeTracks();
			
			
			// If no object is named Train, both restores are skipped and the camera and
			// trainOnStation stay as they were.
			GameObject trainObj = GameObject.Find("Train");
			if(trainObj != null)
			{
				// Train Letzte Position laden...
				bool loadedCustomPosition = false;
				// All three train keys must exist, though LastTrainPosRot is only tested for
				// presence here; y is kept from the train's current position.
				if(PlayerPrefs.HasKey(FirstVars.currentProfile + "LastTrainPosX") && PlayerPrefs.HasKey(FirstVars.currentProfile + "LastTrainPosZ") && PlayerPrefs.HasKey(FirstVars.currentProfile + "LastTrainPosRot"))
				{
					Vector3 tempPos = trainObj.transform.position;
					tempPos.x = PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastTrainPosX");
					tempPos.z = PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastTrainPosZ");
					// The saved spot counts only when it is inside the grid and its tile, found
					// from world x and z, carries a track; otherwise the station fallback runs.
					if(GridManager.isPosInGrid(tempPos.x,tempPos.z) == true)
					{
						if(GridManager.isTrackOnTile(GridManager.getGridPosX(tempPos.x), GridManager.getGridPosY(tempPos.z)) == true)
						{
							// position passt ->laden
							trainObj.SendMessage("LoadProfile");
							// Kameraposition setzen
							SetCameraPosition(tempPos);
				
							FirstVars.trainOnStation = false;
							loadedCustomPosition = true;						
						}
					}
				}
				// If the station keys are missing too, nothing is moved and trainOnStation keeps
				// its earlier value.
				if(loadedCustomPosition == false)
				{
					// wenn er nicht geladen werden konnte -> letzte Station laden
					if(PlayerPrefs.HasKey(FirstVars.currentProfile + "LastStationX") && PlayerPrefs.HasKey(FirstVars.currentProfile + "LastStationZ"))
					{
						// SetCameraPosition clamps x to the camera range and sets z 16 units
						// lower. For example, station z 20 gives camera z 4, unless cameraMinPosZ
						// or cameraMaxPosZ clips it.
						Vector3 tempPos = trainObj.transform.position;
						tempPos.x = PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationX");
						tempPos.z = PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationZ");
						// Stationstransform setzen
						trainObj.SendMessage("LoadStationTransform");
						// Kameraposition setzen
						SetCameraPosition(tempPos);
						
						FirstVars.trainOnStation = true;	
					}
				}
			}
			
			PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", Application.loadedLevel);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", Application.loadedLevelName);
			
			break;
		}
	}
	
	//--------------------------------------------------------------------------------------------------
	private void SetCameraPosition(Vector3 positionXZ)
	{
		
		// CameraPosition setzen
		Vector3 tempCamPos = this.gameObject.transform.position;
		
		// X
		tempCamPos.x = Mathf.Clamp(positionXZ.x,FirstVars.cameraMinPosX,FirstVars.cameraMaxPosX);
		
		// Z (Tiefe so anpassen, daß man den Zug im Blickfeld hat)
		tempCamPos.z = Mathf.Clamp( (positionXZ.z - 16f),FirstVars.cameraMinPosZ,FirstVars.cameraMaxPosZ);
		
		// Position im Script setzen
		this.gameObject.transform.position = tempCamPos;
	}
	
	//--------------------------------------------------------------------------------------------------
	private void InitializeSound()
	{
		// Alle AudioSources und die Lautstärkeinformationen des Profils laden
		AudioSource[] allAudioSources = GameObject.FindObjectsOfType(typeof (AudioSource)) as AudioSource[];	
		// Defaults for a profile without saved volumes: effects at half volume, music silent.
		float sfxVolume = 0.5f;
		float musicVolume = 0.0f;
			
		if(PlayerPrefs.HasKey(FirstVars.currentProfile + "SFXVolume"))
			sfxVolume = PlayerPrefs.GetFloat(FirstVars.currentProfile + "SFXVolume");
		if(PlayerPrefs.HasKey(FirstVars.currentProfile + "MusicVolume"))
			musicVolume = PlayerPrefs.GetFloat(FirstVars.currentProfile + "MusicVolume");
	
		// die LautstärkeWerte den einzelnen Audiosources zuweisen
		foreach (AudioSource audioSource in allAudioSources)
		{
			// FindObjectsOfType returns only active objects, so sources on inactive objects keep
			// their volume.
			if(audioSource)
			{
				// Only a source named exactly GameMusic takes the music volume. Names containing
				// VoiceOver are left untouched, and every other source gets the effects volume.
				if(audioSource.name == "GameMusic")
				{
					audioSource.volume = musicVolume;
				}
				else if(audioSource.name.IndexOf("VoiceOver") < 0) //alles was keine VoiceOver-AudioSource ist
				{
					audioSource.volume = sfxVolume;
				}				
			}			
		}
	}
	
	//--------------------------------------------------------------------------------------------------
	private void InitializeMeshCollider()
	{
		// NoGoAreasobjekt suchen
		GameObject NoGoAreasObj = GameObject.Find("NoGoAreas");
		// GetComponentsInChildren includes NoGoAreas itself and its active descendants; only
		// renderers are turned off, so colliders keep working.
		if(NoGoAreasObj != null)
		{
			// alle Kindobjekt abfragen
			Transform[] noGoAreas = NoGoAreasObj.GetComponentsInChildren<Transform>();
			foreach(Transform noGoArea in noGoAreas)
			{
				if(noGoArea)
				{
					if(noGoArea.GetComponent<Renderer>())
					{
						// Renderer deaktivieren
						noGoArea.GetComponent<Renderer>().enabled = false;
					}
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------------------------------
	private void InitializeTracks()
	{
		SaveLoadManager.LoadTracks();
	}
}
