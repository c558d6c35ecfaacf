/*
 * On click, logs out online, initializes SaveLoadManager and then resets its save data.
 */
using UnityEngine;

public class NewGameConfirm : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        OnlineManager.Logout();
        SaveLoadManager.Initialize();
        SaveLoadManager.ResetSaveData();
    }
}
