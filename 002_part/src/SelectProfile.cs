using UnityEngine;

//this script changes the current gameprofile to this button, and also shows/hides the correct menu if there is already a savegame with this profile
public class SelectProfile : MonoBehaviour
{
	public GameObject menuNoSave;
	public GameObject menuExistingSave;
	public GameObject oliObject;

	public int profileNumber = 1;


	void Start ()
	{

	}

	void OnClick()
	{
		SelectCorrectProfile ();
	}

	public void SelectCorrectProfile()
	{
		// The profile number picks the key prefix; any value other than 2 or 3 falls back to
		// profile 1. The old profile logs out first, with its own keys.
		OnlineManager.Logout();

		bool existing = false;
		switch(profileNumber)
		{
		case 2:
			FirstVars.currentProfile = FirstVars.profile2Prefix;
			existing = SaveLoadManager.Profile2Existing();
			break;
			
		case 3:
			FirstVars.currentProfile = FirstVars.profile3Prefix;
			existing = SaveLoadManager.Profile3Existing();
			break;
			
		default:
			FirstVars.currentProfile = FirstVars.profile1Prefix;
			existing = SaveLoadManager.Profile1Existing();
			break;
		}

		//reset variables from original load
		SaveLoadManager.ResetProfile();

		if(existing)
		{
			//we found a save game, make the menu accordingly
			if(menuNoSave)
				menuNoSave.SetActive(false);
			
			if(menuExistingSave)
				menuExistingSave.SetActive(true);
			
			if(oliObject)
				oliObject.SetActive(false);
			
			// Auto login needs both the stored email and password for this profile; with only one
			// of them the login button stays visible.
			if(PlayerPrefs.HasKey(FirstVars.currentProfile + "OnlineEmail") && PlayerPrefs.HasKey(FirstVars.currentProfile + "OnlinePassword"))
			{
				//try to login if there is already an account available
				Transform buttonLogin = menuExistingSave.transform.Find("Button_Login");
				if(buttonLogin != null)
					buttonLogin.gameObject.SetActive(false);
				
				OnlineManager.LoginCurrentProfile();
			}
		}
		else
		{
			if(menuNoSave)
				menuNoSave.SetActive(true);
			
			if(menuExistingSave)
				menuExistingSave.SetActive(false);

			if(oliObject)
				oliObject.SetActive(true);

			// With no save found, the in-memory save data is cleared so nothing from the previous
			// profile carries over.
			SaveLoadManager.ResetSaveData();
		}


		// The notifier waits with the selected profile's items, as it loaded the first one's in Awake.
		ItemUnlockNotifier.Instance.ResetUnlockedItems();
		ItemUnlockNotifier.Instance.LoadUnlockedItems();
		Globals.UpdateExperience ();

		// Any negative stored step means the tutorial is finished. With no key stored,
		// tutorialOver keeps its previous value.
		if(PlayerPrefs.HasKey(FirstVars.currentProfile + "TutorialStep"))
		{
			if(PlayerPrefs.GetInt(FirstVars.currentProfile + "TutorialStep") < 0)
				FirstVars.tutorialOver = true;
			else
				FirstVars.tutorialOver = false;
		}
	}
}
