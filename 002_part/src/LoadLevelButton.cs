/*
 * Saves the label text as the avatar name and loads the scene index stored under the profile's
 * Gender key, which is 0 if unset.
 */
using UnityEngine;

public class LoadLevelButton : MonoBehaviour
{
	public UILabel textLabel;

	// Use this for initialization
	void Start ()
	{
		Globals.Initialize ();
	}
	
	void OnClick () {
		int levelToLoad = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
		Globals.AvatarName = textLabel.text;
		OnlineManager.SaveCurrentLevel();
		Application.LoadLevel(levelToLoad);
	}
}
