/*
 * Holds game-wide static state for the current profile: experience, the level derived from it, and
 * the avatar name. All of these are kept in PlayerPrefs under keys prefixed with
 * FirstVars.currentProfile. Instance builds one GameObject that carries Globals, OnlineManager and
 * ItemUnlockNotifier. Awake then loads Texts.csv, reloads experience, initializes a Tutorial
 * object if one exists and fetches the voice-over handler. AddExperience saves XP and recomputes
 * the level band, and a level change after the first computation triggers the unlock notice.
 */
using UnityEngine;

#region Main Class
public class Globals : MonoBehaviour {
	private static Globals instance;
    private static int m_currentXP;
    private static int m_currentLevel;
    public static int currentMinXP;
    public static int currentMaxXP;
    private static string avatarName;
    public static CVoiceOverHandler VoiceOverHandler;

    public static Globals Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.Log("Adding new Globals instance");
                GameObject go = new GameObject("Globals");
                // All three components share this GameObject, so Initialize's DontDestroyOnLoad
                // calls all keep the same object.
                OnlineManager.Instance = go.AddComponent<OnlineManager>();
                ItemUnlockNotifier.Instance = go.AddComponent<ItemUnlockNotifier>();
                instance = go.AddComponent<Globals>();
            }
            return Globals.instance;
        }
    }

    /// <summary>
    /// Keeps the globals object alive across level loads.
    /// </summary>
    public static void Initialize()
    {
        Globals global = Globals.Instance;
        DontDestroyOnLoad(global);

        OnlineManager onlineManager = OnlineManager.Instance;
        DontDestroyOnLoad(onlineManager);

        ItemUnlockNotifier itemUnlocks = ItemUnlockNotifier.Instance;
        DontDestroyOnLoad(itemUnlocks);
    }

    public void OnApplicationQuit()
    {
        OnlineManager.Logout();
        // Clearing the field lets a later access build a fresh object.
        instance = null;
    }

    public static int currentXP
    {
        get
        {
            return m_currentXP;
        }
        set
        {
            m_currentXP = value;
            Debug.Log("Setting XP to " + value);
            // Setting zero reloads the saved value instead and pushes it online, so XP cannot be
            // zeroed through this setter. ResetXP writes the field directly.
            if (m_currentXP == 0)
            {
                m_currentXP = PlayerPrefs.GetInt(FirstVars.currentProfile + "Experience", 0);
                OnlineManager.UpdateExperience();
                Debug.Log("Zero XP - resetting to " + m_currentXP);
            }
        }
    }
    public void ResetXP()
    {
        m_currentXP = 0;
        PlayerPrefs.SetInt(FirstVars.currentProfile + "Experience", currentXP);
        UpdateCurrentLevel();
    }
    public void ResetAvatarName()
    {
        AvatarName = string.Empty;
    }
    public static int currentLevel
    {
        get
        {
            return m_currentLevel;
        }
        set
        {
            m_currentLevel = value;
            Debug.Log("Setting level to " + value);
            // Setting zero recomputes the level from XP. Because the old level is then 0, no
            // unlock notice is raised.
            if(m_currentLevel == 0) {
                UpdateCurrentLevel();
                Debug.Log("Zero level");
            }
        }
    }

    public static string AvatarName
    {
        // Read and written straight through PlayerPrefs for each profile, with an empty default.
        get { return PlayerPrefs.GetString(FirstVars.currentProfile + "AvatarName", string.Empty); }
        set { PlayerPrefs.SetString(FirstVars.currentProfile + "AvatarName", value); }
    }
    

    private void Awake()
    {
        CSVFile.LoadCSVFromTextAsset("Texts.csv");
        UpdateExperience();
        GameObject tutorialGameObj = GameObject.Find("Tutorial");
        if (tutorialGameObj != null)
        {
            CStationDemo1Tutorial cTutorial = tutorialGameObj.GetComponent<CStationDemo1Tutorial>();
            cTutorial.Initialize();
        }
        VoiceOverHandler = CVoiceOverHandler.Instance;
    }

    public static void UpdateExperience()
    {
        // Loading a profile gives no notice, as at startup.
        m_currentLevel = 0;
        currentXP = PlayerPrefs.GetInt(FirstVars.currentProfile + "Experience", 0);
        UpdateCurrentLevel();
    }

    public static void AddExperience(int amount)
    {
        // Zero or negative amounts are ignored, so experience never drops this way.
        if (amount <= 0)
        {
            return;
        }
        currentXP += amount;
        OnlineManager.UpdateExperience();
        PlayerPrefs.SetInt(FirstVars.currentProfile + "Experience", currentXP);
        UpdateCurrentLevel();
    }

    /// <summary>
    /// Add Star Experience to the properties experience
    /// </summary>
    /// <param name="starType">The star type you want to derive the experience from</param>
    /// <param name="amount">The factor applied to the star's experience</param>
    public static void AddStarExperience(string starType, float amount = 1f)
    {
        int[] starMult = {
							2, 	// Normal Star 
							1, 	// Random Star
							3, 	// Special Star
							1 };// Package star

        // Get the star index
        int starIndex;
        switch (starType)
        {
            // Normal Star
            case "StarPoint":
			case "QuestStar":
                starIndex = 0;
                break;

            // Random Star
            case "RandomStar":
                starIndex = 1;
                break;

            // Special Star
            case "SpecialStar":
                starIndex = 2;
                break;

            // Package Star
            case "ScorePackage":
                starIndex = 3;
                break;

            default:
                starIndex = -1;
                break;
        }

        // Unknown star types give -1 and add no experience.
        if (starIndex >= 0)
        {
            // Formula: ceil( (Level * 10 * starMult) ^ 1 * amount )
            int totalExperience = Mathf.CeilToInt(Mathf.Pow((currentLevel * 10 * starMult[starIndex]), 1f) * amount);
            AddExperience(totalExperience);
        }
    }
    // For buttons
    public void AddStarExperienceInst(string starType)
    {
        AddStarExperience(starType, 1);
    }

    private static void UpdateCurrentLevel()
    {
        int x = 0;
        int oldX = 0;
        int level = 0;
        // Level n costs ceil((10n)^1.5 + 10) XP: level 1 costs 42 and level 2 costs 100. For XP
        // 50, the loop ends at level 2 with band 42 to 142. XP exactly at a boundary already
        // counts as the higher level.
        while (x <= m_currentXP)
        {
            oldX = x;
            level++;
            int diff = Mathf.CeilToInt(Mathf.Pow(level * 10, 1.5f) + 10);
            x += diff;
        }
        int oldLevel = m_currentLevel;
        m_currentLevel = level;
        currentMinXP = oldX;
        currentMaxXP = x;

        // Skipped when the old level is 0, which happens on the first computation after loading.
        if (oldLevel != level && oldLevel != 0)
        {
            // Notify about unlocked items
            ItemUnlockNotifier.OnLevelUpdate();
        }
    }

    /// <summary>
    /// Fills the given label with the CSV text for its SID. A missing label is skipped.
    /// </summary>
    public void SetText(SendMessageSetText args)
    {
        if (args.textLabel)
        {
            args.textLabel.text = CSVFile.GetText(args.SID);
        }
    }

    public void SetVoiceOver(int ID) {
        VoiceOverHandler.SetVoiceOver(ID, true);
    }
    public void AddVoiceOver(int ID) {
        VoiceOverHandler.AddVoiceOver(ID);    
    }
}
#endregion
