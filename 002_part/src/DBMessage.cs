/*
 * Fills a mail panel from a message saved in the profile's preferences, replaces the name and city
 * placeholders, and loads an optional image from the game website. The saved string holds six
 * '|'-separated fields, which DecodeMailMessage turns into a DBMail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DBMail {
	public int messageId;
	public string subject;
	public string text;
	public string digitalCode;
	public System.DateTime dateExpiry;
	public string imageName;
	
	public static DBMail DecodeMailMessage(string mailMessage) {
		string[] parts = mailMessage.Split('|');
		// Any other field count yields null, so a text containing '|' is rejected;
		// "5|Hi|X|bad|img|Body" gives id 5 and subject "Hi", and leaves the default date because
		// "bad" fails TryParse.
		if(parts.Length != 6) return null;
		DBMail theMessage = new DBMail();
		int.TryParse(parts[0], out theMessage.messageId);
		theMessage.subject = parts[1];
		theMessage.digitalCode = parts[2];
		System.DateTime.TryParse(parts[3], out theMessage.dateExpiry);
		theMessage.imageName = parts[4];
		theMessage.text = parts[5];
		return theMessage;
	}
	
}

public class DBMessage : MonoBehaviour
{
	public UILabel address1;
	public UILabel address2;
	public UILabel messageText;
	public UITexture messageIcon;

	private DBMail dbMail;
	
	private int lastSeen;
	
	void OnEnable ()
	{
		// The icon starts empty and fully transparent; only a successful download makes it
		// visible.
		messageIcon.mainTexture = null;
		messageIcon.color = new Color(1,1,1,0);
		
		lastSeen = PlayerPrefs.GetInt(FirstVars.currentProfile + "LastMailSeen", 0);
		if(lastSeen != 0) {
			dbMail = DBMail.DecodeMailMessage(PlayerPrefs.GetString(FirstVars.currentProfile + "MailString", string.Empty));
			// Change texts
			if(dbMail != null) {
				messageText.text = dbMail.text;
				if(dbMail.imageName != string.Empty) StartCoroutine(UpdateImageFromUrl(dbMail.imageName));
			}
		}
		// Placeholders are replaced after the mail text is set, so they also apply to the saved
		// message.
		messageText.text = messageText.text.Replace("%name", Globals.AvatarName);
		address2.text = address2.text.Replace("%name", Globals.AvatarName);
		string city = PlayerPrefs.GetString(FirstVars.currentProfile + "City", string.Empty);
		if(city != string.Empty) {
			messageText.text = messageText.text.Replace("%city", city);
			address2.text = address2.text.Replace("%city", city);
		} else {
			messageText.text = messageText.text.Replace("%city", string.Empty);
			// Without a city, the whole "aus %city" phrase is dropped from the address, not just
			// the placeholder.
			address2.text = address2.text.Replace("aus %city",string.Empty);
		}
	}
	
	IEnumerator UpdateImageFromUrl(string imageName) {
		string url = OnlineManager.website + "/images/messages/" + imageName;
		WWW web = new WWW(url);
		yield return web;
		if(web.texture != null) {
			messageIcon.mainTexture = web.texture;
			messageIcon.color = new Color32(255,255,255,255);
		}
	}
}
