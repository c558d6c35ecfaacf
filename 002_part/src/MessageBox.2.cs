using UnityEngine;

public enum MessageBoxType { SIMPLE, FORGOTPWD, NEWGAME, ITEMUNLOCK };

/// <summary>
/// Values are explicit: portrait 0, landscape 1.
/// </summary>
public enum SSHOrientation
{
    portrait = 0,
    landscape = 1
};
