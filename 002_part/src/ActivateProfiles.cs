/*
 * Each time the menu is enabled, switches each of three profile slots between its no-save object
 * and its existing-save object, using SaveLoadManager's per-slot existence checks. For a slot with
 * a save, the stored Gender value, defaulting to 2, decides which avatar child of the
 * existing-save object is visible. Each slot object is null-checked before it is toggled.
 */
using UnityEngine;

public class ActivateProfiles : MonoBehaviour
{
    public GameObject profile1NoSave;
    public GameObject profile1ExistingSave;
    public GameObject profile2NoSave;
    public GameObject profile2ExistingSave;
    public GameObject profile3NoSave;
    public GameObject profile3ExistingSave;

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        CheckProfiles();
    }

    /// <summary>
    /// The three blocks differ only in the slot number, the assigned objects and the PlayerPrefs
    /// prefix, so a change to one usually belongs in all three.
    /// </summary>
    private void CheckProfiles()
    {
        if (SaveLoadManager.Profile1Existing())
        {
            if (profile1NoSave)
            {
                profile1NoSave.SetActive(false);
            }
            if (profile1ExistingSave)
            {
                profile1ExistingSave.SetActive(true);
            }
            // Gender falls back to 2 when the profile has no stored value, so such a profile shows
            // the boy avatar.
            ActivateGender(profile1ExistingSave, PlayerPrefs.GetInt(FirstVars.profile1Prefix + "Gender", 2));
            Debug.Log("Profile 1 exists");
        }
        else
        {
            if (profile1NoSave)
            {
                profile1NoSave.SetActive(true);
            }
            if (profile1ExistingSave)
            {
                profile1ExistingSave.SetActive(false);
            }
            Debug.Log("No profile 1 found");
        }

        if (SaveLoadManager.Profile2Existing())
        {
            if (profile2NoSave)
            {
                profile2NoSave.SetActive(false);
            }
            if (profile2ExistingSave)
            {
                profile2ExistingSave.SetActive(true);
            }
            ActivateGender(profile2ExistingSave, PlayerPrefs.GetInt(FirstVars.profile2Prefix + "Gender", 2));
            Debug.Log("Profile 2 exists");
        }
        else
        {
            if (profile2NoSave)
            {
                profile2NoSave.SetActive(true);
            }
            if (profile2ExistingSave)
            {
                profile2ExistingSave.SetActive(false);
            }
            Debug.Log("No profile 2 found");
        }

        if (SaveLoadManager.Profile3Existing())
        {
            if (profile3NoSave)
            {
                profile3NoSave.SetActive(false);
            }
            if (profile3ExistingSave)
            {
                profile3ExistingSave.SetActive(true);
            }
            ActivateGender(profile3ExistingSave, PlayerPrefs.GetInt(FirstVars.profile3Prefix + "Gender", 2));
            Debug.Log("Profile 3 exists");
        }
        else
        {
            if (profile3NoSave)
            {
                profile3NoSave.SetActive(true);
            }
            if (profile3ExistingSave)
            {
                profile3ExistingSave.SetActive(false);
            }
            Debug.Log("No profile 3 found");
        }
    }

    /// <summary>
    /// Walks every descendant of menu and sets avatar visibility by child name. Gender 2 shows
    /// Avatar_Boy and hides Avatar_Girl, and gender 3 does the reverse; for any other value both
    /// avatars keep their current state. Children named Male or Female are hidden for every gender
    /// value.
    /// </summary>
    private void ActivateGender(GameObject menu, int gender)
    {
        // Passing true includes inactive children, so an avatar hidden on an earlier enable can be
        // found and switched back on; the result also contains menu's own transform.
        Transform[] ts = menu.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in ts)
        {
            if(t && t.gameObject)
            {
                if (t.name == "Avatar_Boy" && gender == 2)
                {
                    t.gameObject.SetActive(true);
                }
                else if (t.name == "Avatar_Girl" && gender == 2)
                {
                    t.gameObject.SetActive(false);
                }
                else if (t.name == "Avatar_Boy" && gender == 3)
                {
                    t.gameObject.SetActive(false);
                }
                else if (t.name == "Avatar_Girl" && gender == 3)
                {
                    t.gameObject.SetActive(true);
                }
                else if (t.name == "Male" || t.name == "Female")
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
    }
}
