/*
 * Shows or hides the mail button each time this object is enabled, based on per-profile
 * PlayerPrefs values, and on the first qualifying visit plays a one-time tutorial voice-over.
 * OnEnable starts a coroutine that first waits for OnlineManager.mailSemaphore to reach zero and
 * then reads the profile's mail keys. CloseMail writes the same NewMailReceived and LastMailSeen
 * keys when the mail is closed.
 */
using UnityEngine;
using System.Collections;

public class ActivateMails : MonoBehaviour
{
    public UIButton mailButton;
    public TweenAlpha mailButtonAnim;
    public GameObject tutorialAnchor;

    private GameObject newMailSFX = null;
    #region MonoFunctions
    // Use this for initialization
    void Start()
    {
        Globals.Initialize();
    }

    void OnEnable()
    {
        StartCoroutine(ActivateMailButtonCR());
    }

    IEnumerator ActivateMailButtonCR()
    {
        // Polls once per frame, so the mail keys are read only after the semaphore is zero or
        // below.
        while (OnlineManager.mailSemaphore > 0)
        {
            yield return null;
        }

        int mailInfoNeeded = PlayerPrefs.GetInt(FirstVars.currentProfile + "MailInfo", 0);
        // NewMailReceived defaults to 1, so a profile with no stored value is treated as having
        // new mail.
        int newMailReceived = PlayerPrefs.GetInt(FirstVars.currentProfile + "NewMailReceived", 1);
        Debug.Log("Checking Mail Info: " + mailInfoNeeded);

        // Below level 6 the button's active state is left untouched.
        if (mailButton && Globals.currentLevel >= 6 && mailButton.gameObject)
        {
            // The button is hidden only when no mail text is stored and a nonzero LastMailSeen is
            // recorded; an empty string with LastMailSeen 0 still shows it.
            if (PlayerPrefs.GetString(FirstVars.currentProfile + "MailString", string.Empty) == string.Empty &&
                PlayerPrefs.GetInt(FirstVars.currentProfile + "LastMailSeen", 0) != 0)
            {
                mailButton.gameObject.SetActive(false);
            }
            else
            {
                mailButton.gameObject.SetActive(true);

                if (mailButtonAnim)
                {
                    if (newMailReceived == 1)
                    {
                        mailButtonAnim.enabled = true;
                        if (newMailSFX == null)
                        {
                            // The sound object is looked up by name once and cached for later
                            // enables.
                            newMailSFX = GameObject.Find("MailSFX");
                        }
                        if (newMailSFX && newMailSFX.GetComponent<AudioSource>())
                            newMailSFX.GetComponent<AudioSource>().Play();
                    }
                    else
                    {
                        mailButtonAnim.enabled = false;
                    }
                }

                // MailInfo 0 means the hint has not been shown for this profile; it is set to 1
                // right after the voice-over starts, so the hint plays once.
                if (mailInfoNeeded == 0 && tutorialAnchor)
                {
                    yield return new WaitForSeconds(1);
                    tutorialAnchor.SetActive (true);
                    tutorialAnchor.SendMessage("ShowTutMessageAnyway");
                    Globals.VoiceOverHandler.ClearQueue();
                    Globals.VoiceOverHandler.SetVoiceOver(1017, true);
                    PlayerPrefs.SetInt(FirstVars.currentProfile + "MailInfo", 1);
                    // One frame passes before LeftTimeOfActual is read, so the wait uses the
                    // remaining time a frame after voice-over 1017 was set.
                    yield return null;
                    yield return new WaitForSeconds(Globals.VoiceOverHandler.LeftTimeOfActual);
                    tutorialAnchor.SendMessage("Deactivate");
                    tutorialAnchor.SetActive (false);
                }
            }
        }
    }
    #endregion
}
