/*
 * Marks the current profile's mail as read when clicked and swaps which UI objects are visible. It
 * clears NewMailReceived and stores the id of the saved message in LastMailSeen, and ActivateMails
 * reads both values to decide whether the mail button stays visible.
 */
using UnityEngine;

public class CloseMail : MonoBehaviour
{
    public TweenAlpha mailButtonAnim;
    public GameObject[] showOnClicking;
    public GameObject[] hideOnClicking;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	void OnClick ()
    {
        PlayerPrefs.SetInt(FirstVars.currentProfile + "NewMailReceived", 0);
        if (PlayerPrefs.GetString(FirstVars.currentProfile + "MailString", string.Empty) != string.Empty)
        {
            // If decoding returns null, LastMailSeen keeps its previous value.
            DBMail dbm = DBMail.DecodeMailMessage(PlayerPrefs.GetString(FirstVars.currentProfile + "MailString", string.Empty));
            if (dbm != null)
            {
                PlayerPrefs.SetInt(FirstVars.currentProfile + "LastMailSeen", dbm.messageId);
            }
        }
        else
        {
            // With no stored message it is reset to 0, which keeps ActivateMails showing the
            // button.
            PlayerPrefs.SetInt(FirstVars.currentProfile + "LastMailSeen", 0);
        }

        if (mailButtonAnim)
        {
            mailButtonAnim.enabled = false;
        }

		for (int i=0; i < showOnClicking.Length; i++)
		{
			if (showOnClicking [i]) 
			{
				Debug.Log ("Name " + i + ": " +showOnClicking[i].name);
				// Each object is activated first and then sent OnStart; objects without a receiver
				// are skipped without an error.
				showOnClicking [i].SetActive (true);
				showOnClicking [i].SendMessage ("OnStart", SendMessageOptions.DontRequireReceiver);
			}
		}
		if (showOnClicking.Length > 0 && showOnClicking [0])
		{
			Debug.Log ("Name: " + showOnClicking [0].name + " Active: " + showOnClicking [0].activeSelf);
		}
        for (int i = 0; i < hideOnClicking.Length; i++)
        {
            if (hideOnClicking[i])
            {
                hideOnClicking[i].SetActive(false);
            }
        }
	}
}
