/*
 * At Start, sets up Globals and posts the device name to the server's version page; if the reply
 * parses as an integer above this build's number, the message box shows message 1031.
 */
using UnityEngine;
using System.Collections;

public class CheckUpdates : MonoBehaviour {
	public MessageBox messageBox;

	int thisVersion = 100000;

	void Start () {
		Globals.Initialize ();

		StartCoroutine(CheckServerVersion("Android"));
	}

	IEnumerator CheckServerVersion(string device)
	{
		string url = OnlineManager.website + "/gamegetversion.php";
		
		WWWForm form = new WWWForm();
		form.AddField("device", device);
		
		WWW web = new WWW(url, form);
		yield return web;
		
		if(web.error != null) {
			Debug.Log ("Error on getting version: " + web.error);
		} else {
			int serverVersion;

			if(int.TryParse(web.text, out serverVersion))
			{
				if(serverVersion > thisVersion)
				{
					messageBox.ShowMessage(1031, MessageBoxType.SIMPLE);
				}
			}
		}
	}
}
