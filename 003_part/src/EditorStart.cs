/*
 * Restores saved material colors for one player profile when the scene starts, choosing the key
 * prefix from profileNumber 1, 2 or 3 and otherwise using the active profile.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorSetups
{
    public string colorName;
    public Material material;
}

[Serializable]
public class EditorStart : MonoBehaviour
{
    public ColorSetups[] colors;
    public int profileNumber = -1;
    string currentProfile;

    public virtual void Start()
    {
        if (profileNumber == 1)
        {
            currentProfile = FirstVars.profile1Prefix;
        }
        else if (profileNumber == 2)
        {
            currentProfile = FirstVars.profile2Prefix;
        }
        else if (profileNumber == 3)
        {
            currentProfile = FirstVars.profile3Prefix;
        }
        else
        {
            currentProfile = FirstVars.currentProfile;
        }
        for (int i = 0; i < colors.Length; i++)
        {
            // Color32(255, 255, 255, 255) converts to channels of 1.0, so any missing key falls
            // back to opaque white; for colorName "Rail" the keys are the prefix plus "RailR",
            // "RailG", "RailB" and "RailA".
            Color tempColor = new Color32(255, 255, 255, 255);
            tempColor.r = PlayerPrefs.GetFloat(currentProfile + colors[i].colorName + "R", tempColor.r);
            tempColor.g = PlayerPrefs.GetFloat(currentProfile + colors[i].colorName + "G", tempColor.g);
            tempColor.b = PlayerPrefs.GetFloat(currentProfile + colors[i].colorName + "B", tempColor.b);
            tempColor.a = PlayerPrefs.GetFloat(currentProfile + colors[i].colorName + "A", tempColor.a);
            colors[i].material.color = tempColor;
        }
    }

    public virtual void OnApplicationQuit()
    {
    }
}
