/*
 * Each time it is enabled, and only once per profile, shows the Message_Box child and queues
 * voice-overs 1028 and 1029 when a Globals object exists and the level is 5 or more. The LoginInfo
 * key marks the message as shown.
 */
using UnityEngine;

public class ShowLoginInfo : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void OnEnable()
	{
		CheckLoginInfo();
	}

	private void CheckLoginInfo()
	{
		Globals.Initialize ();
		GameObject myGlobals = GameObject.Find ("Globals");

		int loginInfo = PlayerPrefs.GetInt(FirstVars.currentProfile + "LoginInfo", 0);

		if(myGlobals && loginInfo <= 0 && Globals.currentLevel >= 5)
		{
			for (int i = 0; i < gameObject.transform.childCount; ++i)
			{
				Transform obj = gameObject.transform.GetChild(i);

				if(obj && obj.name == "Message_Box" && obj.gameObject)
				{
					obj.gameObject.SetActive(true);
					PlayerPrefs.SetInt(FirstVars.currentProfile + "LoginInfo", 1);

					Globals.VoiceOverHandler.SetVoiceOver(1028, true);
					Globals.VoiceOverHandler.AddVoiceOver(1029);
				}
			}
		}
	}
}
