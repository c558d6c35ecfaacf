/*
 * Logs in to the online account with the typed email and password, refusing emails already bound
 * to one of the three local profiles. A successful reply stores two ids and the credentials and
 * starts a full online load. It then waits for OnlineManager's semaphores to reach zero before
 * entering the game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginButton : MonoBehaviour
{
	public UILabel emailText;
	public UILabel passwordText;
	public MessageBox messageBox;
	public GameObject loadingScreen;
	private UIButton thisButton;
	
	// Use this for initialization
	void Start ()
	{
		thisButton = GetComponent<UIButton>();
		emailText.text = PlayerPrefs.GetString("LastEmail", string.Empty);
	
		// check if E-Mail is not equal to a profile email
		// otherwise it was a logged out profile
		if(emailText.text == PlayerPrefs.GetString(FirstVars.profile1Prefix + "OnlineEmail") 
			|| emailText.text == PlayerPrefs.GetString(FirstVars.profile2Prefix + "OnlineEmail") 
			|| emailText.text == PlayerPrefs.GetString(FirstVars.profile3Prefix + "OnlineEmail")) {
			// clear the last login email because it belonged to another profile
			emailText.text = string.Empty;
		}
		
	}
	
	void Update() {
		// Runs every frame, so the button is enabled exactly while both fields hold text.
		thisButton.isEnabled = (emailText.text.Length > 0 && passwordText.text.Length > 0);
	}
	
	void OnClick () {
		if(emailText.text == PlayerPrefs.GetString(FirstVars.profile1Prefix + "OnlineEmail") 
			|| emailText.text == PlayerPrefs.GetString(FirstVars.profile2Prefix + "OnlineEmail") 
			|| emailText.text == PlayerPrefs.GetString(FirstVars.profile3Prefix + "OnlineEmail")) {
			// show a nice warning that this is already saved locally and can't be changed anymore
			messageBox.ShowMessage(1033, MessageBoxType.SIMPLE);
		
		} else {
			StartCoroutine(Login());
		}
	}
	
	IEnumerator Login () {
		string url = OnlineManager.website + "/gamelogin.php";
	    WWWForm form = new WWWForm();
	    form.AddField( "email", emailText.text );
	    form.AddField( "pass", passwordText.text );
	    form.AddField( "submit", "Login" );
	    
	    WWW web = new WWW(url, form);
	    yield return web;
		
		if(web.error != null) {
			Debug.Log(web.error);
			messageBox.ShowMessage(1016, MessageBoxType.SIMPLE);
		} else if(web.text.Length > 6 && web.text.Substring(0,6) == "@error") {
			switch(web.text.Substring(6,1)) {
			case "1":
				messageBox.ShowMessage(1021, MessageBoxType.FORGOTPWD);
				break;
			case "3":
				messageBox.ShowMessage(1019, MessageBoxType.SIMPLE);
				break;
			case "7":
				messageBox.ShowMessage(1026, MessageBoxType.SIMPLE);
				break;
			default:
				messageBox.ShowMessage(1016, MessageBoxType.SIMPLE);
				Debug.Log(web.text);
				break;
			}
		} else {
			Debug.Log(web.text);
			// Reply fields are '|'-separated, onlineId first and loginId second; a non-numeric
			// field makes int.Parse throw, which ends the coroutine before anything is saved.
			string[] keys = web.text.Split('|');
			FirstVars.onlineId = int.Parse(keys[0]);
			FirstVars.loginId = int.Parse(keys[1]);
			
			PlayerPrefs.SetString("LastEmail", emailText.text);
			PlayerPrefs.SetString(FirstVars.currentProfile + "OnlineEmail", emailText.text);
			PlayerPrefs.SetString(FirstVars.currentProfile + "OnlinePassword", passwordText.text);
			
			if(loadingScreen != null) loadingScreen.SetActive(true);
			
			OnlineManager.UpdateExperience();
			OnlineManager.LoadEverything();
			
			// Scene loading waits until OnlineManager reports no pending save or timestamp
			// requests, polling every 0.1 seconds.
			while(OnlineManager.timeStampSemaphore > 0
				|| OnlineManager.saveSemaphore > 0) {
				yield return new WaitForSeconds(0.1f);
			}
			
			// A profile without an avatar name goes to scene 1; otherwise the scene index stored
			// under the profile's Gender key is loaded.
			if(Globals.AvatarName == string.Empty) {
				Application.LoadLevel(1);
			} else {
				Application.LoadLevel(PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender"));
			}
			
		}
	}
}
