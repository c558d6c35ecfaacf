/*
 * Drives one entry of a customization list, such as hair, hat or a train part, as a Unity
 * component. Start picks a PlayerPrefs key prefix from profileNumber, caches the level from
 * Globals, shows the Icon or Lock child to match the unlock state, and for a reloader restores the
 * saved choice. OnClick hides every object in attributes and shows the chosen one, saving its
 * index under prefix plus attributeName. For Hair and Hat it works with the paired handler's list
 * to show one combined object under addonParent instead. Start must run first, since OnClick
 * relies on currentProfile and unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListItemHandler : MonoBehaviour {

    // List item name
    public string attributeName="Hair";
    // Profile number to handle
    public int profileNumber = -1;
    // Unlock level
    public int unlockLevel;
    // Attribute item set
    public GameObject[] attributes;
    // Attribite item to show
    public int attributeToShow;
    // Is the handler a reloader?
    public bool reloader;
    // Secondary attribute list handler (e.g., hair-hat, train player)
    public ListItemHandler comboListHandler;
    // Addon parent
    public GameObject addonParent;

    // Is the attribute avaiable?
    private bool unlocked = true;
    // Current level
    private int currentLevel;
    // Current profile
    private string currentProfile;

    // Use this for initialization
    void Start () {

        // Profiles 1 to 3 map to fixed prefixes; any other value, including the default -1, uses
        // FirstVars.currentProfile.
        switch(profileNumber)
        {
            case 1:
                currentProfile = FirstVars.profile1Prefix;
                break;
            case 2:
                currentProfile = FirstVars.profile2Prefix;
                break;
            case 3:
                currentProfile = FirstVars.profile3Prefix;
                break;
            default:
                currentProfile = FirstVars.currentProfile;
                break;
        }

        Globals.Initialize(); 
        // The level is read once here, so checkIfUnlocked always compares against this cached
        // value.
        currentLevel = Globals.currentLevel;

        checkIfUnlocked();
        checkReloader();
	}

    void checkIfUnlocked()
    {
        // For example, level 3 with unlockLevel 5 gives locked, so Lock shows and Icon hides.
        if (currentLevel >= unlockLevel)
        {
            unlocked = true;

        } else
        {
            unlocked = false;
        }

        // Only direct children named exactly "Icon" or "Lock" are toggled; other children keep
        // their state.
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            Transform go = this.gameObject.transform.GetChild(i);

            if (go)
            {
                if (go.name == "Icon")
                {
                    if (go.gameObject)
                    {
                        go.gameObject.SetActive(unlocked);
                    }
                } else if (go.name == "Lock")
                {
                    if (go.gameObject)
                    {
                        go.gameObject.SetActive(!unlocked);
                    }
                }

            }
        }

    }

    void checkReloader()
    {
        if (reloader)
        {
            // A stored value overrides the inspector value, which serves only as the fallback when
            // no key exists yet.
            attributeToShow = PlayerPrefs.GetInt(currentProfile + attributeName, attributeToShow);

            // Reapplies the restored choice through the same path as a click, which also writes it
            // back to PlayerPrefs.
            OnClick();
        }
    }

    void OnClick()
    {
        // A locked item ignores clicks entirely: nothing is hidden, shown or saved.
        if (unlocked)
        {
            // Disable all
            foreach (GameObject attribute in attributes)
            {
                if (attribute)
                {
                    attribute.SetActive(false);
                }
            }

            // Activate which one is needed
            if (attributeName == "Hat")
            {
                // A missing hair key defaults to 0, the first hair, while a missing hat key below
                // defaults to -1, meaning no hat.
                int hairToShow = PlayerPrefs.GetInt(currentProfile + "Hair", 0);

                if (comboListHandler)
                {
                    // Without a combo handler, nothing is shown after the hide above, but the
                    // index is still saved.
                    ShowHairHatCombo(comboListHandler.attributes, hairToShow, attributes, attributeToShow);

                }

            }
            else if (attributeName == "Hair")
            {
                int hatToShow = PlayerPrefs.GetInt(currentProfile + "Hat", -1);

                if (comboListHandler)
                {
                    ShowHairHatCombo(attributes, attributeToShow, comboListHandler.attributes, hatToShow);
                }

            }
            else if (attributeToShow >= 0 && attributes.Length > 0 && attributeToShow < attributes.Length)
            {
                if (attributes[attributeToShow])
                {
                    attributes[attributeToShow].SetActive(true);
                }
            }

            // The index is saved even when it lies outside the attributes array.
            PlayerPrefs.SetInt(currentProfile+attributeName, attributeToShow);

            if (attributeName == "TrainBack")
            {
                ChangeTrainSpeed(attributeToShow);
            }
        }
    }

    /* Utils */
    
    void ShowHairHatCombo(GameObject[] hairs, int hairToShow, GameObject[] hats, int hatToShow)
    {
        // Hairs and hats each come from one of the two paired handlers.
        if (hairs == null || hats == null)
        {
            Debug.Log("No combo list");
            return;
        }

        string id;

        int index;

        // Disable all
        foreach (GameObject hat in hats)
        {
            // Each hat's name keeps the part before its last underscore, then gets suffixes 1 to
            // the hair count; for example, hat "Cap_2" with three hairs hides "Cap_1", "Cap_2" and
            // "Cap_3".
            for (int j=1; j<=hairs.Length; j++)
            {
                index = hat.name.LastIndexOf('_');

                id = hat.name.Substring(0, index) + "_" + j.ToString();

                foreach (Transform child in addonParent.transform)
                {
                    if (child.name == id)
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                
            }
        }

        foreach (GameObject attribute in hairs)
        {
            if (attribute)
            {
                attribute.SetActive(false);
            }
        }

        // Show hair wtih no hat
        if (hatToShow < 0)
        {
            // Reached only when hatToShow is negative, that is with no hat chosen, so the plain
            // hair object is shown.
            if (hairToShow >= 0 && hairs.Length > 0 && hairToShow < hairs.Length)
            {
                if (hairs[hairToShow])
                {
                    hairs[hairToShow].SetActive(true);
                }
            }
        }
        else if (hatToShow < hats.Length && hats[hatToShow] && addonParent)
        {

            // The checks repeat the outer ones and also guard hairToShow; a bad hair index only
            // logs, leaving everything hidden.
            if (hairToShow >= 0 && hairs.Length > 0 && hairToShow < hairs.Length && hatToShow >= 0 && hats.Length > 0 && hatToShow < hats.Length)
            {
                index = hats[hatToShow].name.LastIndexOf('_');

                // Hair indexes start at 0 but name suffixes start at 1: hat "Cap_0" with
                // hairToShow 1 shows "Cap_2".
                id = hats[hatToShow].name.Substring(0, index) + "_" + (hairToShow+1).ToString();

                foreach (Transform child in addonParent.transform)
                {
                    if (child.name == id)
                    {
                        child.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                Debug.Log("List and attributeToShow incorrect");
            }

        }
    }

    void ChangeTrainSpeed(int attribute)
    {

        // Values outside -1 to 3 leave maxTrainSpeed unchanged.
        switch(attribute)
        {
            case -1:
                FirstVars.maxTrainSpeed = 3.0f;
                break;
            case 0:
                FirstVars.maxTrainSpeed = 3.3f;
                break;
            case 1:
                FirstVars.maxTrainSpeed = 4.0f;
                break;
            case 2:
                FirstVars.maxTrainSpeed = 4.8f;
                break;
            case 3:
                FirstVars.maxTrainSpeed = 6.0f;
                break;
        }
    }
}
