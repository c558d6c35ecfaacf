/*
 * Shows the current profile's stored avatar name on nameLabel. On Escape, it asks GameMusic to
 * select music for the previous scene by build index and then loads that scene.
 */
using System;
using UnityEngine;

[Serializable]
public class showNames : MonoBehaviour
{
	public showNames()
	{
	}
	
	public UILabel nameLabel;
	
	
	private GameMusic linkToGameMusicScript;
	
	
	public virtual void Start()
	{
		GameObject myGameMusicGO = GameObject.Find("GameMusic");
		if (myGameMusicGO)
		{
			linkToGameMusicScript = (GameMusic)GameObject.Find("GameMusic").GetComponent(typeof(GameMusic));
		}
		if (nameLabel)
		{
			// Names are stored under the profile key followed by AvatarName (Globals.AvatarName).
			nameLabel.text = PlayerPrefs.GetString(FirstVars.currentProfile + "AvatarName");
		}
	}
	
	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (linkToGameMusicScript)
			{
				// Music is selected before LoadLevel, using the same index as the scene about to
				// be entered.
				linkToGameMusicScript.SelectMusicByScene(Application.loadedLevel - 1);
			}
			Application.LoadLevel(Application.loadedLevel - 1);
		}
	}
	
}
