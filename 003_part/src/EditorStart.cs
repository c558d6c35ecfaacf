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
    object currentProfile;

    /// <summary>
    /// profileNumber 1 to 3 picks that profile's prefix; any other value, including the default -1,
    /// uses the current profile.
    /// </summary>
    public virtual void Start()
    {
        int _switch = profileNumber;
        if (_switch == 1)
        {
            currentProfile = FirstVars.profile1Prefix;
        }
        else if (_switch == 2)
        {
            currentProfile = FirstVars.profile2Prefix;
        }
        else if (_switch == 3)
        {
            currentProfile = FirstVars.profile3Prefix;
        }
        else
        {
            currentProfile = FirstVars.currentProfile;
        }
        for (int i = 0; i < ((System.Array)colors).Length; i++)
        {
            // Defaults to opaque white, so a channel with no saved key stays at 1.
            Color tempColor = new Color32(255, 255, 255, 255);
            // Key is prefix + colorName + channel, e.g. a colour named "Body" reads keys ending in
            // "BodyR", "BodyG", "BodyB" and "BodyA".
            tempColor.r = PlayerPrefs.GetFloat(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(currentProfile, colors[i].colorName), "R"), tempColor.r);
            tempColor.g = PlayerPrefs.GetFloat(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(currentProfile, colors[i].colorName), "G"), tempColor.g);
            tempColor.b = PlayerPrefs.GetFloat(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(currentProfile, colors[i].colorName), "B"), tempColor.b);
            tempColor.a = PlayerPrefs.GetFloat(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(currentProfile, colors[i].colorName), "A"), tempColor.a);
            // Sets the shared material asset directly, so every object using it changes colour.
            colors[i].material.color = tempColor;
        }
    }

    public virtual void OnApplicationQuit()
    {
    }
}
