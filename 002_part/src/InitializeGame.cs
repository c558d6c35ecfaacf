/*
 * Sets up the start menu. After SaveLoadManager initializes, any of three existing profiles shows
 * the existing-save menu and hides the no-save menu and oliObject. With none, the reverse happens
 * and save data is reset. The login or logout button is shown depending on FirstVars.onlineId.
 * Start then keeps the voice-over handler across levels.
 */
using UnityEngine;

public class  InitializeGame : MonoBehaviour {
    public GameObject menuNoSave;
    public GameObject menuExistingSave;
    public GameObject loginButton;
    public GameObject logoutButton;
    // shown only when no save data exists
    public GameObject oliObject;
    
	void Start () {
        InitGame();
        CVoiceOverHandler.Initialize();
	}

    public void InitGame() {
        SaveLoadManager.Initialize();
        if (SaveLoadManager.Profile1Existing() || SaveLoadManager.Profile2Existing() || SaveLoadManager.Profile3Existing())
        {
            if (menuNoSave)
            {
                menuNoSave.SetActive(false);
            }
            if (menuExistingSave)
            {
                menuExistingSave.SetActive(true);
            }
            if(oliObject)
            {
                oliObject.SetActive(false);
            }
        }
        else
        {
            if (menuNoSave)
            {
                menuNoSave.SetActive(true);
            }
            if (menuExistingSave)
            {
                menuExistingSave.SetActive(false);
            }
            
            if (oliObject)
            {
                oliObject.SetActive(true);
            }
            
            // Also reset save data if no data is existing
            SaveLoadManager.ResetSaveData();
        }
        if (loginButton) {
            // An onlineId of 0 is treated as logged out, so exactly one of the two buttons shows.
            loginButton.SetActive(FirstVars.onlineId == 0);
        }
        if (logoutButton) {
            logoutButton.SetActive(FirstVars.onlineId != 0);
        }
    }
}
