/*
 * Fills the UILabel on this object with the avatar name stored for one of three profiles. Awake
 * does this once, and UpdateProfileName can be called again later to refresh the label.
 */
using UnityEngine;

public class ProfileName : MonoBehaviour
{
    public int profileNumber = 1;

    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {
        UpdateProfileName();
    }

    public void UpdateProfileName()
    {
        UILabel textlabel = GetComponent<UILabel>();
        // profileNumber 2 and 3 select their own prefixes; any other value, including 1 and 0,
        // falls back to profile 1. A missing key gives an empty label.
        switch (profileNumber)
        {
            case 2:
                if (textlabel != null)
                {
                    textlabel.text = PlayerPrefs.GetString(FirstVars.profile2Prefix + "AvatarName", string.Empty);
                }
                break;

            case 3:
                if (textlabel != null)
                {
                    textlabel.text = PlayerPrefs.GetString(FirstVars.profile3Prefix + "AvatarName", string.Empty);
                }
                break;

            default:
                if (textlabel != null)
                {
                    textlabel.text = PlayerPrefs.GetString(FirstVars.profile1Prefix + "AvatarName", string.Empty);
                }
                break;
        }
    }
}
