/*
 * Keeps every save value in PlayerPrefs under a key made of the current profile prefix from
 * FirstVars plus a key name, so the profiles keep separate values. A lazily created singleton
 * exists to receive OnApplicationQuit, which writes the track layout back when it belongs to the
 * active profile and then flushes PlayerPrefs to disk. The static methods do the rest of the work.
 * LoadTracks and SaveTracks move the track count and layout between PlayerPrefs and the recorders
 * and grid. ResetSaveData overwrites a profile with starting values, wipes its layout and ends by
 * saving that empty layout.
 */
using UnityEngine;

public class SaveLoadManager : MonoBehaviour
{
    // static properties

    private static SaveLoadManager instance;
    /// <summary>
    /// The profile whose layout LoadTracks put in memory; a quit saves the tracks only over it.
    /// </summary>
    private static string tracksProfile;

    public static SaveLoadManager Instance
    {
        /*
         * returns the current instance of the SaveLoadManager.
         */

        get
        {
            if (instance == null)
            {
                // Unity's overloaded null check also treats a destroyed component as null, so a
                // new host object is made once the old one is gone.
                instance = new GameObject("SaveLoadManager").AddComponent<SaveLoadManager>();
            }
            return instance;
        }
    }

    // static methods

    public static void Initialize()
    {
        /*
             * Initializes the SaveLoadManager singleton.
             */

        SaveLoadManager slm = Instance;

        // Keeping the host across scene loads lets OnApplicationQuit still fire after scene
        // changes; without it a later Instance call would build a fresh object in the new scene.
        DontDestroyOnLoad(slm);

        Debug.Log("SaveLoadManager initialized");
    }

    // member methods

    public void OnApplicationQuit()
    {
        // If LoadTracks never ran, tracksProfile is still null, and the layout is saved only when
        // currentProfile is null as well.
        if (tracksProfile == FirstVars.currentProfile) SaveTracks();
        // SaveLocal runs after SaveTracks so the track keys just written are included in the flush
        // to disk.
        SaveLocal();

        // Clearing the reference makes any later Instance access create a new host instead of
        // returning the destroyed one.
        instance = null;
    }

    void Start()
    {
    }

    public static void SaveLocal()
    {
        // The setters elsewhere in this class change PlayerPrefs without an explicit flush; this
        // call writes the pending values to disk.
        PlayerPrefs.Save();
        Debug.Log("Saved game on disk");
    }

    public static void SaveOnline()
    {

    }

    public static void LoadOnline()
    {
    }

    public static void ResetSaveData()
    {
        /*
         * Resets all save data
         */

        // settings
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "SFXVolume", 0.5f);
        // Every key below is built from the prefix current at call time, so currentProfile must
        // already name the profile to reset.
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "MusicVolume", 0.0f);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "VoiceVolume", 1.0f);

        // start configurations

        Color skin = new Color32(250, 191, 145, 255);
        // Color32 channels convert to Color as the byte divided by 255, so the skin red of 250 is
        // stored as about 0.980 and the train eye alpha of 178 below as about 0.698.
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "SkinR", skin.r);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "SkinG", skin.g);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "SkinB", skin.b);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "SkinA", skin.a);

        Color hair = new Color32(160, 65, 13, 255);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "HairR", hair.r);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "HairG", hair.g);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "HairB", hair.b);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "HairA", hair.a);

        Color eyes = new Color32(0, 174, 240, 255);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "EyesR", eyes.r);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "EyesG", eyes.g);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "EyesB", eyes.b);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "EyesA", eyes.a);

        Color trainEyes = new Color32(129, 129, 129, 178);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "TrainEyesR", trainEyes.r);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "TrainEyesG", trainEyes.g);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "TrainEyesB", trainEyes.b);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "TrainEyesA", trainEyes.a);

        Color trainSkin = new Color32(255, 255, 255, 255);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "TrainSkinR", trainSkin.r);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "TrainSkinG", trainSkin.g);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "TrainSkinB", trainSkin.b);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "TrainSkinA", trainSkin.a);

        PlayerPrefs.SetString(FirstVars.currentProfile + "LastStation", "Frankfurt");
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastStationX", -16.0f);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastStationZ", -28.0f);
        PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastStationEuler", 270f);

        PlayerPrefs.SetInt(FirstVars.currentProfile + "Experience", 0);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "TrainColor", 0);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "TrainDecal", -1);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "TrainBack", -1);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "TrainHat", -1);

        PlayerPrefs.SetInt(FirstVars.currentProfile + "Glasses", -1);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "Hair", 1);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "Hat", -1);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "Pants", 0);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "Shirt", 0);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "Shoe", 0);

        // A LastScene of -1 is what SaveDataExisting reads as no saved game, while
        // Profile1Existing and its siblings only check that this key exists.
        PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", -1);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", 0);

        PlayerPrefs.SetInt(FirstVars.currentProfile + "Gender", 1);

        PlayerPrefs.SetString(FirstVars.currentProfile + "AvatarName", string.Empty);
        PlayerPrefs.SetString(FirstVars.currentProfile + "LastSceneName", string.Empty);
        PlayerPrefs.SetString(FirstVars.currentProfile + "City", string.Empty);

        // This is an in-memory flag in FirstVars, not a PlayerPrefs key, so it changes for the
        // running game immediately.
        FirstVars.tutorialOver = false;
        PlayerPrefs.SetString(FirstVars.currentProfile + "CurrentQuest", "Quest 1");

        PlayerPrefs.SetInt(FirstVars.currentProfile + "LoginInfo", 0);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "MailInfo", 0);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "NewMailReceived", 1);
        PlayerPrefs.SetInt(FirstVars.currentProfile + "LastMailSeen", 0);
        PlayerPrefs.SetString(FirstVars.currentProfile + "MailString", string.Empty);

        // online stuff
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "OnlineEmail");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "OnlinePassword");

        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "ConnectedCities");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "AddedSpecialStars");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "CollectedSpecialStars");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "CollectedQuestStars");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "LastLogin");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "PlayTime");

        // ResetProfile uses the same current prefix, deleting quest state and the last train
        // position and marking the train as standing on a station.
        ResetProfile();

        // Track Data
        FirstVars.currentTracksPossible = FirstVars.maxTracksPossible;
        // The build allowance returns to its maximum both in FirstVars and in its key; SaveTracks
        // at the end writes the same value again.
        PlayerPrefs.SetInt(FirstVars.currentProfile + "NumberOfTracks", FirstVars.currentTracksPossible);

        // GameObject.Find returns null when no active object has this name, and
        // DontRequireReceiver keeps the messages from logging errors when no component handles
        // them, so either case just skips those resets.
        GameObject go = GameObject.Find("Globals");
        if (go != null)
        {
            go.SendMessage("ResetUnlockedItems", SendMessageOptions.DontRequireReceiver);
            go.SendMessage("ResetXP", SendMessageOptions.DontRequireReceiver);
            go.SendMessage("ResetAvatarName", SendMessageOptions.DontRequireReceiver);
            go.SendMessage("ResetTimeStamps", SendMessageOptions.DontRequireReceiver);
        }

        Debug.Log("Save data resetted");

        // The in-memory lists are emptied before SaveTracks so the save at the end writes an empty
        // layout over the stored one.
        TrackRecorder.ResetAllTracks();
        SwitchRecorder.ResetAllSwitches();

        SaveTracks();
    }

    public static void SaveTracks()
    {
        // The counter is written first; TrackRecorder then stores the track list under its Tracks
        // key and GridManager stores the switches, and nothing is flushed to disk here.
        PlayerPrefs.SetInt(FirstVars.currentProfile + "NumberOfTracks", FirstVars.currentTracksPossible);
        Debug.Log("Tracks left to build: " + FirstVars.currentTracksPossible);

        TrackRecorder.SaveTracks();

        GridManager.SaveSwitches();
    }

    public static void LoadTracks()
    {
        // load number of possible tracks
        FirstVars.currentTracksPossible = PlayerPrefs.GetInt(FirstVars.currentProfile + "NumberOfTracks", FirstVars.maxTracksPossible);
        // Recording the profile here is what lets OnApplicationQuit save the layout; after
        // switching profiles without another LoadTracks, the quit save is skipped.
        tracksProfile = FirstVars.currentProfile;
        Debug.Log("Tracks left to build: " + FirstVars.currentTracksPossible);

        TrackRecorder.LoadTracks();
        // Tracks are rebuilt before switches, and each recorder clears its list only when stored
        // data is present.
        SwitchRecorder.LoadSwitches();
    }

    public static bool SaveDataExisting()
    {
        /*
         * returns true/false if the profile has valid savedata from a previous run
         */

        if (PlayerPrefs.HasKey(FirstVars.currentProfile + "LastScene"))
        {
            if (PlayerPrefs.GetInt(FirstVars.currentProfile + "LastScene") > -1)
            {
                return true;
            }
        }
        else
        {
            // As a side effect a profile with no LastScene key is reset to starting values, which
            // stores LastScene as -1, so this returns false now and on later calls until a scene
            // is stored.
            ResetSaveData();
        }
        return false;
    }

    public static bool Profile1Existing()
    {
        // A profile counts as present only when LastScene exists and a non-empty avatar name is
        // stored; a freshly reset profile fails because ResetSaveData stores the name as an empty
        // string.
        if (PlayerPrefs.HasKey(FirstVars.profile1Prefix + "LastScene") && PlayerPrefs.GetString(FirstVars.profile1Prefix + "AvatarName", string.Empty) != string.Empty)
        {
            return true;
        }

        return false;
    }

    public static bool Profile2Existing()
    {
        // Same test as Profile1Existing, read under the second profile's prefix instead of the
        // current one.
        if (PlayerPrefs.HasKey(FirstVars.profile2Prefix + "LastScene") && PlayerPrefs.GetString(FirstVars.profile2Prefix + "AvatarName", string.Empty) != string.Empty)
        {
            return true;
        }

        return false;
    }

    public static bool Profile3Existing()
    {
        if (PlayerPrefs.HasKey(FirstVars.profile3Prefix + "LastScene") && PlayerPrefs.GetString(FirstVars.profile3Prefix + "AvatarName", string.Empty) != string.Empty)
        {
            return true;
        }

        return false;
    }

    public static void ResetProfile()
    {
        // Only quest state and train position keys are removed here, leaving settings, appearance
        // and the track layout in place.
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "QuestState");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "LastTrainPosX");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "LastTrainPosZ");
        PlayerPrefs.DeleteKey(FirstVars.currentProfile + "LastTrainPosRot");

        FirstVars.trainOnStation = true;
    }
}
