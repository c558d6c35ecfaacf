/*
 * Keeps three dictionaries of pending item unlocks (boy, girl, train), each mapping a mesh name to
 * the icon shown in the unlock message. Awake restores them from PlayerPrefs. OnLevelUpdate adds
 * the items listed for Globals.currentLevel and saves all three. On each scene load, Start looks
 * up that scene's UI and UpdateUI runs. In the avatar and train editors UpdateUI shows and clears
 * the pending items. In the track editor it reveals the editor buttons while unlocks are waiting.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Schaltet neue Items frei und zeigt die Unlock-Nachricht an 
public class ItemUnlockNotifier : MonoBehaviour
{
	// Um Begrenzungen des einfachen Static Member zu umgehen:
	private static ItemUnlockNotifier instance;
	/// <summary>
	/// Within this class, instance is assigned only by the setter; the getter calls
	/// Globals.Initialize first when it is still null, then returns whatever is stored.
	/// </summary>
	public static ItemUnlockNotifier Instance
	{ 
		get
		{
			if(instance == null)
			{
				Globals.Initialize();
			}
			
			return instance; 
		}
		set { instance = value;} 
	}
	
	/// <summary>
	/// Keys are unique, so unlocking a mesh name again replaces its icon instead of adding a second
	/// message.
	/// </summary>
	private Dictionary<string, string> unlockedItemsBoy = new Dictionary<string, string>();
	private Dictionary<string, string> unlockedItemsGirl = new Dictionary<string, string>();
	private Dictionary<string, string> unlockedItemsTrain = new Dictionary<string, string>();
	
	/// <summary>
	/// Looked up in Start only for the AvatarBoy, AvatarGirl and TrainEditor2 scenes; UpdateAvatar
	/// skips messages while it is null.
	/// </summary>
	private MessageBox messageBox;
	/// <summary>
	/// Tweens on the track editor's avatar and train buttons, found only in StationTestFinal and
	/// toggled by UpdateTracks.
	/// </summary>
	private TweenAlpha avatarButton;
	private TweenAlpha trainButton;
	
	private static Dictionary<string, int> calculatedBankAccountInterests;
	private static Dictionary<string, int> automaticSpawnLevels;
	
	//--------------------------------------------------------------------------------------------------
	void Awake()
	{
		// Loading in Awake makes the saved pending unlocks available before Start calls UpdateUI;
		// entries are merged into what the dictionaries already hold.
		LoadUnlockedItems();
	}
	
	//--------------------------------------------------------------------------------------------------
	void OnLevelWasLoaded(int level)
	{
		// Re-running Start on later scene loads looks up that scene's UI again and refreshes it
		// from the dictionaries in memory.
		Start();
	}

	//--------------------------------------------------------------------------------------------------
	void Start()
	{
		// Only these four scene names look up UI; in any other scene the fields keep their earlier
		// references and UpdateUI does nothing.
		switch(Application.loadedLevelName)
		{
		case "AvatarBoy":
		case "AvatarGirl":
 		case "TrainEditor2":
 			// look for attached message box
			GameObject uiRoot = GameObject.Find("UI Root (2D)");			
			GameObject msgBoxAnchor = null;
			if (uiRoot != null) {				
 				msgBoxAnchor = uiRoot.transform.Find("UICamera/Anchor_ItemUnlock_Message").gameObject;
			}
 			if (msgBoxAnchor != null) {
				messageBox = msgBoxAnchor.GetComponent<MessageBox>();
	
			}
			break;
			
		case "StationTestFinal":
			GameObject uiRootTrackEditor = GameObject.Find("UI_Root_Track_Editor");
			if (uiRootTrackEditor != null) {
 				GameObject avatarButtonObj = uiRootTrackEditor.transform.Find("UICamera/Anchor_Left/Menu_UI_Panel/Button_Avatar_Editor").gameObject;
 				if (avatarButtonObj != null) {
					avatarButton = avatarButtonObj.GetComponent<TweenAlpha>();
				}		
 				GameObject trainButtonObj = uiRootTrackEditor.transform.Find("UICamera/Anchor_Left/Menu_UI_Panel/Button_Train_Editor").gameObject;
 				if (trainButtonObj != null) {
					trainButton = trainButtonObj.GetComponent<TweenAlpha>();
				}		
			}					
			break;
			
		default:
			break;
		}
		
		UpdateUI();
	}
	
	//--------------------------------------------------------------------------------------------------
	public static void OnLevelUpdate()
	{		
		// Static entry point through Instance, so Globals.Initialize runs first when no instance
		// has been set.
		Instance.OnLevelUpdateInst();	
	}
	
	//--------------------------------------------------------------------------------------------------
	public void OnLevelUpdateInst()
	{		
		// Unlisted levels return before saving or refreshing UI. Level 2 unlocks nothing but still
		// saves and refreshes. A level such as 15 fills all three dictionaries at once.
		switch (Globals.currentLevel)
		{
		case 2:
			break;
		case 3:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shirt_Plain", "item_male_shirt_plain");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Trousers_Long", "item_male_trousers_long");
			UnlockItem(unlockedItemsTrain, "Spoiler", "item_ICE_Spoiler");
			break;
		case 4:
			UnlockItem(unlockedItemsTrain, "Headphones", "item_ICE_headphones");
			break;
		case 5:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Trousers_Short_Wide", "item_male_shorttrousers_wide");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shirt_Cowboy", "item_shirt_cowboy");
			break;
		case 7:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shoes_FlipFlop", "item_shoes_flipflops");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shoes_Sports_Tongue", "item_shoes_sport");
			break;
		case 8:
			UnlockItem(unlockedItemsTrain, "Sprinter_pattern_1", "item_pattern1");
			break;
		case 9:
			UnlockItem(unlockedItemsBoy, "All:Boy_Hat_Base_1", "item_male_cap01");
			UnlockItem(unlockedItemsGirl, "All:Girl_Hat_Cowboy_1", "item_hat3_brown");
			break;
		case 10:
			UnlockItem(unlockedItemsTrain, "Wings", "item_train_wings");
			break;
		case 11:
			UnlockItem(unlockedItemsBoy, "All:Glasses_Rayban", "item_glasses_rayban");
			UnlockItem(unlockedItemsGirl, "All:Glasses_Rayban_Pilot", "item_glasses_rayban_pilot");
			break;
		case 13:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shirt_Longsleeve_Dark_Blue", "item_male_shirt_business");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Skirt", "item_female_skirt");
			break;
		case 15:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Trousers_Long_Beige", "item_male_trousers_long");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shirt_Long_Shortsleeve_Light_Purple", "item_male_shirt_plain");
            UnlockItem(unlockedItemsTrain, "Soap_Bubble", "item_train_bubblemaker");
			break;
		case 17:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shoes_Normal_Black", "item_shoes_plain");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shoes_FlipFlop", "item_shoes_flipflops");
			break;
		case 18:
			UnlockItem(unlockedItemsTrain, "Rabbit", "item_ICE_bunnie");
			break;
		case 19:
			UnlockItem(unlockedItemsBoy, "All:Boy_Hat_Flat_1", "item_hat1");
			UnlockItem(unlockedItemsGirl, "All:Girl_Hats_Circ_Purple_1", "item_female_hat5");
			break;
		case 20:
			UnlockItem(unlockedItemsTrain, "Rocket", "item_train_rocket");
			break;
		case 21:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shirt_Trikot", "item_shirt_trikot");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Trousers_Puffy", "item_female_trousers_puffy");
			break;
		case 23:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Trousers_Short_Jeans_Blue", "item_trousers_short_tight");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shirt_Long_Light_Green", "item_female_long");
			break;
		case 25:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shoes_Sports_Tongue", "item_shoes_sport");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shoes_Cowboy", "item_shoes_cowboy");
			break;
		case 26:
			UnlockItem(unlockedItemsTrain, "Mouse", "item_ICE_Mouse");
			break;
		case 27:
			UnlockItem(unlockedItemsBoy, "All:Glasses_RayBan_Pilot", "item_glasses_rayban_pilot");
			UnlockItem(unlockedItemsGirl, "All:Glasses_Manhattan", "item_glasses_manhattan");
			break;
		case 29:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shirt_Cowboy", "item_shirt_cowboy");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Trousers_Short_Wide", "item_male_shorttrousers_wide");
			break;
			
		case 30:
			UnlockItem(unlockedItemsTrain, "Sprinter_pattern_2", "item_pattern2");
			break;
		case 31:
			UnlockItem(unlockedItemsBoy, "All:Boy_Hat_Cowboy_1", "item_hat3_brown");
			UnlockItem(unlockedItemsGirl, "All:Girl_Hat_Cyl_1", "item_hat2");
			break;
			
		case 33:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shoes_Cowboy", "item_shoes_cowboy");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Skirt_Spanish", "item_female_ballerinas");
			break;
			
		case 35:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Trousers_Short_Wide_Dark_Blue", "item_male_shorttrousers_wide");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shirt_Cowboy_Light_Brown", "item_shirt_cowboy");
			UnlockItem(unlockedItemsTrain, "Sprinter_pattern_3", "item_pattern3");
			break;
			
		case 37:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shirt_Trikot_White", "item_shirt_trikot");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Skirt_Mini", "item_female_trousers_mini");
			break;
			
		case 39:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shoes_FlipFlop_Light_Green", "item_shoes_flipflops");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shoes_Sports_Tongue_Red", "item_shoes_sport");
			break;		
		case 40:
			UnlockItem(unlockedItemsTrain, "Sprinter_pattern_4", "item_pattern4");
			break;		
		case 41:
			UnlockItem(unlockedItemsBoy, "All:Boy_Hat_Cyl_1", "item_hat2");
			UnlockItem(unlockedItemsGirl, "All:Girl_Hat_Cowboy_1", "item_hat3_purple");
			break;
			
		case 43:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shirt_Cowboy_Light_Brown", "item_shirt_cowboy");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Trousers_Long_Jeans_Blue", "item_male_trousers_long");
			break;
			
		case 45:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shoes_Cowboy_Black", "item_shoes_cowboy");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shoes_Cowboy_Black", "item_shoes_cowboy");
			break;
		case 46:
			UnlockItem(unlockedItemsTrain, "Sprinter_pattern_5", "item_pattern5");
			break;
			
		case 47:
			UnlockItem(unlockedItemsBoy, "All:Glasses_Oakley", "item_glasses_oakley");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Trousers_Puffy_Dark_Blue", "item_female_trousers_puffy");
			break;
			
		case 49:
			UnlockItem(unlockedItemsBoy, "Boy_Cloths:Boy_Shirt_Cowboy_Tie", "item_male_shirt_cowboy_tie");
			UnlockItem(unlockedItemsGirl, "Girl_Cloths:Girl_Shoes_FlipFlop_Yellow", "item_shoes_flipflops");
			break;
			
		default:
			return;
		}	
		
		// Saved before UpdateUI, so new entries persist even when the current scene shows none of
		// them.
		SaveUnlockedItems();
		UpdateUI();
	}
	
	private void UnlockItem(Dictionary<string, string> dict, string meshName, string iconName)
	{
		// Indexer assignment adds or overwrites, so repeated unlocks of one mesh name never throw.
		dict[meshName] = iconName;
	}

	private void SaveUnlockedItems()
	{
		SaveUnlockedItem(unlockedItemsBoy, "UnlockedItemsBoy");
		SaveUnlockedItem(unlockedItemsGirl, "UnlockedItemsGirl");
		SaveUnlockedItem(unlockedItemsTrain, "UnlockedItemsTrain");
	}

	private void SaveUnlockedItem(Dictionary<string, string> dict, string prefsName)
	{
		// Writes entries as alternating key and value separated by |. One entry A:a becomes A|a,
		// two entries give four fields, and an empty dictionary saves an empty string.
		string result = string.Empty;
		foreach(KeyValuePair<string, string> entry in dict)
		{
			if (result != string.Empty) {
				result += "|";
			}
			result += entry.Key;
			result += "|";
			result += entry.Value;
		}
		
		PlayerPrefs.SetString(FirstVars.currentProfile + prefsName, result);
	}
	
	public void LoadUnlockedItems()
	{
		LoadUnlockedItem(unlockedItemsBoy, "UnlockedItemsBoy");
		LoadUnlockedItem(unlockedItemsGirl, "UnlockedItemsGirl");
		LoadUnlockedItem(unlockedItemsTrain, "UnlockedItemsTrain");
	}
	
	private void LoadUnlockedItem(Dictionary<string, string> dict, string prefsName)
	{
		// Reads the | list back in pairs: A|a|B|b restores A to a and B to b. An empty string
		// splits into one field, so the loop does not run, and an odd trailing field is ignored.
		string oldList = PlayerPrefs.GetString(FirstVars.currentProfile + prefsName, string.Empty);
		string[] oldSplit = oldList.Split('|');
		for(int i = 0; (i + 1) < oldSplit.Length; i+=2)
		{
			dict[oldSplit[i]] = oldSplit[i + 1];
		}
	}
	
	private void UpdateUI()
	{
		// The scene name picks which dictionary is shown; other scenes are left alone.
		switch (Application.loadedLevelName)
		{
		case "AvatarBoy":
			UpdateAvatar(unlockedItemsBoy);
			break;
		case "AvatarGirl":
			UpdateAvatar(unlockedItemsGirl);
			break;
  		case "TrainEditor2":
			UpdateAvatar(unlockedItemsTrain);			
			break;
		case "StationTestFinal":
			UpdateTracks();			
			break;
		}
	}
	
	private void UpdateAvatar(Dictionary<string, string> dict)
	{		
		// Display unlocked items
		foreach(KeyValuePair<string, string> entry in dict)
		{
			// Each pending item produces its own ITEMUNLOCK message.
			if(messageBox)
			{
				messageBox.ShowMessage(entry.Value, MessageBoxType.ITEMUNLOCK);
			}
		}
			
		// Clearing and saving afterwards means each unlock is announced once; the save writes the
		// emptied dictionary for all three lists.
		dict.Clear();
		
		SaveUnlockedItems();
	}
	
	private void UpdateTracks()
	{
		// Gender defaults to 0 when unset, which enables no avatar button; 2 checks the Boy
		// dictionary and 3 the Girl one. Each button and its tween are active only while pending
		// unlocks remain.
		int gender = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
		if (avatarButton)
		{
			avatarButton.enabled = (gender == 2 && unlockedItemsBoy.Count > 0)
					|| (gender == 3 && unlockedItemsGirl.Count > 0);
			avatarButton.gameObject.SetActive(avatarButton.enabled);
		}
		if (trainButton)
		{
			trainButton.enabled = unlockedItemsTrain.Count > 0;
			trainButton.gameObject.SetActive(trainButton.enabled);
		}
	}
	
	public void ResetUnlockedItems()
	{
		// Clears memory only; the stored strings stay in PlayerPrefs until SaveUnlockedItems runs
		// again.
		unlockedItemsBoy.Clear();
		unlockedItemsGirl.Clear();
		unlockedItemsTrain.Clear();
	}
}
