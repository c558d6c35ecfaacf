/*
 * Sends the typed email to the password reset page and reports the reply in the message box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PasswordResetButton : MonoBehaviour, IBase
{
	public UILabel emailText;
	public MessageBox messageBox;
	
	// Use this for initialization
	void OnStart ()
	{
		Globals.Initialize();
	}
	
	void OnClick () {
		StartCoroutine(RequestPasswordReset());
	}
	
	IEnumerator RequestPasswordReset () {
		string url = OnlineManager.website + "/gameForgotPassword.php";
	    WWWForm form = new WWWForm();
	    form.AddField( "email", emailText.text );
	    form.AddField( "submit", "Login" );
	    
	    WWW web = new WWW(url, form);
	    yield return web;
		
		if(web.error != null) {
			messageBox.ShowMessage(1016, MessageBoxType.SIMPLE);
		} else if(web.text == "Success") {
			messageBox.ShowMessage(CSVFile.GetText(1023, this), MessageBoxType.SIMPLE);
		} else if(web.text.Length > 6 && web.text.Substring(0,6) == "@error") {
			// "@error3" and "@error5" map to texts 1019 and 1024; any other error code shows no
			// message.
			switch(web.text.Substring(6,1)) {
			case "3":
				messageBox.ShowMessage(1019, MessageBoxType.SIMPLE);
				break;
			case "5":
				messageBox.ShowMessage(1024, MessageBoxType.SIMPLE);
				break;
			}
		} else {
			messageBox.ShowMessage(1016, MessageBoxType.SIMPLE);
			Debug.Log(web.text);
		}
	}
	
	/// <summary>
	/// Returns the typed email for "%Email" and an empty string for any other name.
	/// </summary>
	public string GetSpecialName(string nameType) {
        if (nameType == "%Email") {
			return emailText.text;
		}
		return string.Empty;
	}
}
