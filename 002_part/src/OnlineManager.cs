/*
 * Keeps a player profile in sync with an HTTP backend through a singleton component whose public
 * static methods forward to private coroutines that post Unity WWWForm requests and write replies
 * into profile-prefixed PlayerPrefs keys. Login stores the returned ids, and a nonzero onlineId is
 * what most later requests check before they run. Loading first fetches per-scene timestamps,
 * drops any local stamp the server has newer, then pulls only the scene data whose stamp is now
 * missing. The static counters track requests in flight, and logout and quest saving poll them
 * until they reach zero before acting. Play time is accumulated locally across pause and focus
 * changes and sent with login and logout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class OnlineManager : MonoBehaviour {

	/// <summary>
	/// Backing field for Instance; the getter only tries to initialize when this is still null.
	/// </summary>
	private static OnlineManager instance;
	/// <summary>
	/// Base address that each request appends its script path to.
	/// </summary>
	public static string website = "https://backend.game-server.example";

	public static OnlineManager Instance
	{
		get
		{
			if(instance == null) //this will initialize stuff if accessed before start, e.g. from fademanager
			{
				Globals.Initialize();
			}
			return instance;
		}
		set
		{
			instance = value;
		}
	}

	/// <summary>
	/// Scene name recorded by OnLevelWasLoaded. It stays empty until the first load, and
	/// SaveCurrentLevelInst treats empty like the intro and saves nothing.
	/// </summary>
	private string currentLoadedLevel = string.Empty;

	/// <summary>
	/// Counts data, name and experience requests in flight: each coroutine increments it before its
	/// request and decrements it after handling the reply. LoadEverythingCR also holds one count
	/// for its whole run.
	/// </summary>
	public static int saveSemaphore;
	/// <summary>
	/// Counts timestamp requests in flight, so LoadEverythingCR can wait until every stamp has been
	/// compared before it decides what to load.
	/// </summary>
	public static int timeStampSemaphore;
	/// <summary>
	/// Counts mail requests in flight; in this class it is only raised and lowered inside
	/// CheckMyMailCR.
	/// </summary>
	public static int mailSemaphore;

	public static void Logout()
	{
		Instance.LogoutInst();
	}
	
	public static void LoginCurrentProfile()
	{
		Instance.LoginCurrentProfileInst();
	}

	public static void UpdateExperience()
	{
		Instance.UpdateExperienceInst();
	}

	/// <summary>
	/// Stores the star string on the server under the given key, then stamps the currently loaded
	/// scene so a later load sees local data as current.
	/// </summary>
	public static void SaveStars(string key, string starString)
	{
		Instance.UpdateDataInst(key, starString, true);
		Instance.SaveTimeStamp();
	}	

	/// <summary>
	/// Asks the server for the key's string; a non-empty reply overwrites the profile's PlayerPrefs
	/// value for that key.
	/// </summary>
	public static void LoadStars(string key)
	{
		Instance.UpdateDataInst(key, string.Empty, false);
	}	

	/// <summary>
	/// Goes through the comparison in SaveHigherQuestCR, so a quest that ranks below the one
	/// already stored on the server is not sent.
	/// </summary>
	public static void SaveQuest(string questName)
	{
		Instance.SaveHigherQuestInst(questName);
	}	

	public static void LoadQuest()
	{
		Instance.LoadQuestInst();
	}

	/// <summary>
	/// Loads a clothing index from the server into the profile's int pref for the key.
	/// </summary>
	public static void LoadClothing(string key)
	{
		Instance.UpdateIntDataInst(key, 0, false);
	}	

	public static void SaveClothing(string key, int attribute)
	{
		Instance.UpdateIntDataInst(key, attribute, true);
	}

	public static void CheckMyMail()
	{
		Instance.CheckMyMailInst();
	}

	
	/// <summary>
	/// Records the scene name so later saves know which scene's data and timestamp to send.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		currentLoadedLevel = Application.loadedLevelName;
	}

	public static void SaveCurrentLevel()
	{
		Instance.SaveCurrentLevelInst();
	}
	
	public static void LoadEverything()
	{
		Instance.LoadEverythingInst();
	}
				
	/// <summary>
	/// Starts the login request; on success the ids are set and LoadEverything runs from inside the
	/// coroutine.
	/// </summary>
	void LoginCurrentProfileInst()
	{
		StartCoroutine(LoginCurrentProfileCR());

	}

	IEnumerator LoginCurrentProfileCR()
	{
		// Credentials and accumulated play time come from the current profile's prefs; missing
		// values are sent as empty strings or 0.
		string url = website + "/gamelogin.php";
	    WWWForm form = new WWWForm();
	    form.AddField("email", PlayerPrefs.GetString(FirstVars.currentProfile + "OnlineEmail", string.Empty));
	    form.AddField("pass", PlayerPrefs.GetString(FirstVars.currentProfile + "OnlinePassword", string.Empty));
	    form.AddField("playtime", PlayerPrefs.GetInt(FirstVars.currentProfile + "PlayTime", 0));
	    form.AddField("submit", "Login");
	    WWW web = new WWW(url, form);
		yield return web;
		
		// A transport error and a reply starting with "@error" followed by more text are both only
		// logged, leaving the ids unchanged so the other requests stay skipped.
		if (web.error != null)
		{
			Debug.Log("Error on login: " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on login: " + web.text);
		}
		else
		{
			//the text returned is of the format [userId]|[login session id]

			Debug.Log("Login successful");
			string[] keys = web.text.Split('|');
			// These become the ids that later requests send and that the onlineId == 0 checks test
			// against.
			FirstVars.onlineId = int.Parse(keys[0]);
			FirstVars.loginId = int.Parse(keys[1]);
			
			// Runs only after the ids are set, because LoadEverythingInst returns at once while
			// onlineId is 0.
			LoadEverything();

			while(timeStampSemaphore > 0 || saveSemaphore > 0)yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Order matters: play time is folded into PlayTime first so the save and logout requests send
	/// the new total, and the save runs before the ids are zeroed, since SaveCurrentLevelInst does
	/// nothing once onlineId is 0.
	/// </summary>
	void LogoutInst()
	{
		if (FirstVars.onlineId == 0)return;
		//do this here as well if no save level is called, but avoid when level is about to be quit
		UpdateTimePlayed(false, false);
		
		SaveCurrentLevelInst();
		// Unity runs a coroutine up to its first yield inside StartCoroutine, so LogoutCR copies
		// the ids before the two lines below clear them.
		StartCoroutine(LogoutCR());
		FirstVars.onlineId = 0;
		FirstVars.loginId = 0;
	}

	/// <summary>
	/// Pausing stops the play-time clock and resuming restarts it; both are skipped while logged
	/// out.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		UpdateTimePlayed(!paused, false);
	}

	/// <summary>
	/// Focus events call the same routine as pause, which is harmless because starting only takes
	/// effect when no start is recorded.
	/// </summary>
	void OnApplicationFocus(bool focused)
	{
		UpdateTimePlayed(focused, false);
	}


	/// <summary>
	/// Tracks play time with a start marker in LastLogin: login records the start if none is set,
	/// and stopping adds the elapsed seconds to PlayTime and clears the marker. With reset, both
	/// are zeroed first.
	/// </summary>
	void UpdateTimePlayed(bool login, bool reset)
	{
		if (FirstVars.onlineId == 0)return;

		if (reset)
		{
			PlayerPrefs.SetInt(FirstVars.currentProfile + "PlayTime", 0);
			PlayerPrefs.SetString(FirstVars.currentProfile + "LastLogin", "0");
		}

		if (login)
		{
			// "0" means no running session, so a second start call keeps the first start time.
			if (PlayerPrefs.GetString(FirstVars.currentProfile + "LastLogin", "0") == "0")
			{
				// The start time is stored as the ToBinary long converted to a string, because
				// PlayerPrefs has no long type.
				PlayerPrefs.SetString(FirstVars.currentProfile + "LastLogin", DateTime.Now.ToBinary().ToString());
			
				Debug.Log("Restarted app at " + DateTime.Now);
			}
		}
		else
		{
			// Stopping without a recorded start leaves PlayTime unchanged.
			long lastLogin = Convert.ToInt64(PlayerPrefs.GetString(FirstVars.currentProfile + "LastLogin", "0"));
			if (lastLogin != 0)
			{
				DateTime oldDate = DateTime.FromBinary(lastLogin);
				TimeSpan playedTime = DateTime.Now.Subtract(oldDate);

				int totalPlayTime = PlayerPrefs.GetInt(FirstVars.currentProfile + "PlayTime", 0);

				// Example: start at 10:00:00 and stop at 10:05:30 gives 330 seconds added;
				// fractions of a second are dropped.
				totalPlayTime += (int)playedTime.TotalSeconds;

				PlayerPrefs.SetInt(FirstVars.currentProfile + "PlayTime", totalPlayTime);
				// Clearing the marker makes a second stop call add nothing.
				PlayerPrefs.SetString(FirstVars.currentProfile + "LastLogin", "0");

				// Rounded to whole seconds only for the log output.
				playedTime = TimeSpan.FromSeconds((int)playedTime.TotalSeconds);

				Debug.Log("Stopped app at " + DateTime.Now + ", played for " + playedTime + ", total time " + TimeSpan.FromSeconds(totalPlayTime));
			}
		}
	}

	
	IEnumerator LogoutCR()
	{
		// LogoutInst zeroes the ids right after starting this, so they are kept for the request.
		int userId = FirstVars.onlineId;
		// Waiting on both counters lets pending saves, including the ones LogoutInst just started,
		// go out before the session ends on the server.
		int loginId = FirstVars.loginId;
		//wait for running saves to finish
		while(saveSemaphore > 0 || timeStampSemaphore > 0)
		{
			yield return new WaitForSeconds(0.1f);
		}

		string url = website + "/gamelogout.php";
	    WWWForm form = new WWWForm();
	    form.AddField("userId", userId);
	    form.AddField("loginId", loginId);
	    // PlayTime already includes the session closed by UpdateTimePlayed in LogoutInst.
	    form.AddField("playtime", PlayerPrefs.GetInt(FirstVars.currentProfile + "PlayTime", 0));
	   
	    WWW web = new WWW(url, form);
		yield return web;

		if (web.error != null)
		{
			Debug.Log("Error on logout: " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on logout: " + web.text);
		}
	}

	void UpdateExperienceInst()
	{
		if (FirstVars.onlineId == 0)return;

		// Sets the LoginInfo pref to 1 for this profile before the request is started.
		PlayerPrefs.SetInt(FirstVars.currentProfile + "LoginInfo", 1);

		StartCoroutine(UpdateExperienceCR());
	}

	IEnumerator UpdateExperienceCR()
	{
		// Raised before the request so logout and quest saves wait for this reply.
		saveSemaphore++;
		string url = website + "/gameupdatescore.php";
	    WWWForm form = new WWWForm();
	    form.AddField("userId", FirstVars.onlineId);
	    form.AddField("experience", Globals.currentXP);
	    form.AddField("level", Globals.currentLevel);

	    WWW web = new WWW(url, form);
		yield return web;
		
		if (web.error != null)
		{
			Debug.Log("Error on update experience: " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on update experience: " + web.text);
		}
		else
		{
			int newXP;
			// The reply is the server's experience total; only the difference is passed on.
			// Example: local 120 and server 150 gives AddExperience(30). A non-numeric reply
			// changes nothing.
			if (int.TryParse(web.text, out newXP)) Globals.AddExperience(newXP - Globals.currentXP);
		}
		saveSemaphore--;
	}

	/// <summary>
	/// Sends name, gender and tutorial step, and applies whatever the server sends back; skipped
	/// while logged out.
	/// </summary>
	void UpdateNameInst()
	{
		if (FirstVars.onlineId == 0)return;

		StartCoroutine(UpdateNameCR());
	}

	IEnumerator UpdateNameCR()
	{
		saveSemaphore++;
		string url = website + "/gameupdatename.php";
		string avatarName = Globals.AvatarName;
		// Gender is stored as 2 or 3, so the field sent is 0 or 1; a missing pref defaults to 2
		// and sends 0.
		int female = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender", 2) - 2;
	    WWWForm form = new WWWForm();
	    form.AddField("userId", FirstVars.onlineId);
	    form.AddField("name", avatarName);
	    form.AddField("female", female);
		form.AddField("tutorialStep", PlayerPrefs.GetInt(FirstVars.currentProfile + "TutorialStep", 0));
	    WWW web = new WWW(url, form);
		yield return web;
			
		if (web.error != null)
		{
			Debug.Log("Error on update name: " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on update name: " + web.text);
		}
		else
		{
			//web should contain the new name, gender, tutorialSteo and city
			string[] keys = web.text.Split('|');
			
				// Reply fields are separated by '|': name, gender, tutorial step, city. The name
				// is always taken, even from a reply with one field.
				Globals.AvatarName = keys[0];
			int gender = -1;
			// Only 0 or 1 is accepted and stored back with 2 added, so other values leave the
			// local gender alone.
			if (keys.Length > 1 && int.TryParse(keys[1], out gender))
			{
				if (gender == 0 || gender == 1)
				{
					PlayerPrefs.SetInt(FirstVars.currentProfile + "Gender", gender + 2);
				}
			}
			int tutorialStep = 0;
			// A missing or non-numeric step parses as 0, which can never beat a local step of 0 or
			// more.
			if (keys.Length > 2) int.TryParse(keys[2], out tutorialStep);

				int localTutorialStep = PlayerPrefs.GetInt(FirstVars.currentProfile + "TutorialStep", 0);
				//-1 is local only
				if (localTutorialStep != -1)
				{
					// Server -1 marks the tutorial finished; otherwise the local step only moves
					// forward. Example: local 3, server 5 is applied; local 5, server 3 is
					// ignored.
					if (tutorialStep == -1 || tutorialStep > localTutorialStep)
					{
						PlayerPrefs.SetInt(FirstVars.currentProfile + "TutorialStep", tutorialStep);
						FirstVars.tutorialOver = tutorialStep == -1;
						// Applied steps from 3 to 7 also set LastScene; any other step leaves it
						// as is.
						switch(tutorialStep)
						{
						case 3:
							//quest 1
							PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", 9);
							break;
						case 4:
							//Quest 2
							PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", 4);
							break;
						case 5:
							//finale
							PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", 6);
							break;
						case 6:
							//Quest 3
							PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", 7);
							break;
						case 7:
							//Quest 4
							PlayerPrefs.SetInt(FirstVars.currentProfile + "LastScene", 5);
							break;
						}
						
						Debug.Log("Updated tutorial step: " + tutorialStep);
					}
				}
			// An empty city field keeps the stored city.
			if (keys.Length > 3 && keys[3] != string.Empty)
			{
				PlayerPrefs.SetString(FirstVars.currentProfile + "City", keys[3]);
			}

			Debug.Log("Updated name: " + web.text);
		}

		saveSemaphore--;
	}

	/// <summary>
	/// Shared string load and store; skipped while logged out. Loads write the reply into the
	/// profile pref named by the key.
	/// </summary>
	void UpdateDataInst(string key, string dataString, bool isStoring)
	{
		if (FirstVars.onlineId == 0)return;

		StartCoroutine(UpdateDataCR(key, dataString, isStoring));
	}
	
	IEnumerator UpdateDataCR(string key, string dataString, bool isStoring)
	{
		saveSemaphore++;
		
		string url = website + "/gameupdatedata.php";
	    WWWForm form = new WWWForm();
	    form.AddField("userId", FirstVars.onlineId);
	    form.AddField("key", key);
	    form.AddField("dataString", dataString);
	    // The server tells a load from a store by this flag; on load the dataString field is sent
	    // empty.
	    form.AddField("isStoring", isStoring ? 1 : 0);
	    WWW web = new WWW(url, form);
		yield return web;
		
		
		if (web.error != null)
		{
			Debug.Log("Error on update " + key + ": " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on update " + key + ": " + web.text);
		}
		else if (!isStoring && web.text.Length > 0)
		{
			// An empty reply to a load falls through to the "not found" log and keeps the local
			// value.
			PlayerPrefs.SetString(FirstVars.currentProfile + key, web.text);
			Debug.Log("Loaded data for " + key + ":" + web.text.Substring(0, Math.Min(20, web.text.Length)));
		}
		else if (isStoring)
		{
			// Only the first 20 characters are logged, or fewer when the string is shorter.
			Debug.Log("Saved data for " + key + ":" + dataString.Substring(0, Math.Min(20, dataString.Length)));
		}
		else
		{
			Debug.Log("Tried to load data for " + key + "; data not found.");
		}

		saveSemaphore--;
	}


	/// <summary>
	/// Pulls every quest-related value; the station position and rotation are stored as hundredths
	/// and divided by 100 when loaded.
	/// </summary>
	void LoadQuestInst()
	{
		UpdateDataInst("CurrentQuest", string.Empty, false);	
		UpdateDataInst("QuestState", string.Empty, false);	
		UpdateDataInst("LastStation", string.Empty, false);	

		UpdateIntDataInst("LastStationX", 0, false, true);
		UpdateIntDataInst("LastStationZ", 0, false, true);
		UpdateIntDataInst("LastStationEuler", 0, false, true);

		UpdateDataInst("CollectedQuestStars", string.Empty, false);	
		UpdateDataInst("AddedSpecialStars", string.Empty, false);
		UpdateDataInst("CollectedSpecialStars", string.Empty, false);
	}

	/// <summary>
	/// Pushes the same set of values that LoadQuestInst pulls, taken from the current profile's
	/// prefs.
	/// </summary>
	void SaveQuestInst(string questName)
	{
		UpdateDataInst("CurrentQuest", questName, true);	
		UpdateDataInst("QuestState", PlayerPrefs.GetString(FirstVars.currentProfile + "QuestState", string.Empty), true);	
		UpdateDataInst("LastStation", PlayerPrefs.GetString(FirstVars.currentProfile + "LastStation", string.Empty), true);	
		// Floats are sent as hundredths: the -16 default becomes -1600, and a value of 12.34
		// becomes 1234. Precision below 0.01 is lost.
		UpdateIntDataInst("LastStationX", Mathf.RoundToInt(PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationX", -16f) * 100f), true, true);
		UpdateIntDataInst("LastStationZ", Mathf.RoundToInt(PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationZ", -28f) * 100f), true, true);
		UpdateIntDataInst("LastStationEuler", Mathf.RoundToInt(PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationEuler", 270f) * 100f), true, true);
		UpdateDataInst("CollectedQuestStars", PlayerPrefs.GetString(FirstVars.currentProfile + "CollectedQuestStars", string.Empty), true);	
		UpdateDataInst("AddedSpecialStars", PlayerPrefs.GetString(FirstVars.currentProfile + "AddedSpecialStars", string.Empty), true);
		UpdateDataInst("CollectedSpecialStars", PlayerPrefs.GetString(FirstVars.currentProfile + "CollectedSpecialStars", string.Empty), true);

		//The quest has a timestamp of its own that is not used otherwise
		SaveTimeStamp("StationTestFinal");
	}

	void SaveHigherQuestInst(string questName)
	{
		StartCoroutine(SaveHigherQuestCR(questName));
	}
	
	/// <summary>
	/// Saves the quest only if it does not rank below the one on the server, by first loading the
	/// server's CurrentQuest into prefs.
	/// </summary>
	IEnumerator SaveHigherQuestCR(string questName)
	{
		// A logout may zero the ids while this waits, so the quest goes out under the id it began with.
		int userId = FirstVars.onlineId;
		// Starts the load whose reply the comparison below reads from prefs. While logged out it
		// does nothing, and the local value is compared instead.
		UpdateDataInst("CurrentQuest", string.Empty, false);	
		//wait until load is complete
		while(saveSemaphore > 0)
		{
			// Waits for every save or load in flight, not only the one above, so it can also wait
			// on unrelated requests.
			yield return new WaitForSeconds(0.1f);
		}

		bool save = true;
		string loadedQuestName = PlayerPrefs.GetString(FirstVars.currentProfile + "CurrentQuest", string.Empty);
		if (questName != loadedQuestName)
		{
			// Both names start with "Quest": the text from index 6 onward is parsed as a number.
			// Example: "Quest 2" against a stored "Quest 5" compares 2 with 5 and skips the save.
			// If either part is not a number, the save goes ahead.
			if (questName.StartsWith("Quest", StringComparison.Ordinal) && loadedQuestName.StartsWith("Quest", StringComparison.Ordinal))
			{
				int questNumber;
				int loadedQuestNumber;
				if (int.TryParse(questName.Substring(6), out questNumber) && int.TryParse(loadedQuestName.Substring(6), out loadedQuestNumber) && questNumber < loadedQuestNumber)
				{
					save = false;
				}
				
			}
			else if (questName.StartsWith("Quest", StringComparison.Ordinal) && loadedQuestName.StartsWith("Generic", StringComparison.Ordinal))
			{
				// A "Quest" name never replaces a stored name starting with "Generic".
				save = false;
			}
		}

		// The local quest name is set even when the server copy is kept.
		PlayerPrefs.SetString(FirstVars.currentProfile + "CurrentQuest", questName);
		if (save)
		{
			// Sends under the id captured at the start, then restores the current one. If a logout
			// zeroed it meanwhile, the save still goes out with the old id.
			int currentId = FirstVars.onlineId;
			FirstVars.onlineId = userId;
			SaveQuestInst(questName);
			FirstVars.onlineId = currentId;
		}
	}
	
	/// <summary>
	/// Integer counterpart of UpdateDataInst; with isFloat, loads divide the reply by 100 and store
	/// it as a float pref.
	/// </summary>
	void UpdateIntDataInst(string key, int dataInt, bool isStoring, bool isFloat = false)
	{
		if (FirstVars.onlineId == 0)return;

		StartCoroutine(UpdateIntDataCR(key, dataInt, isStoring, isFloat));
	}
	
	IEnumerator UpdateIntDataCR(string key, int dataInt, bool isStoring, bool isFloat)
	{
		saveSemaphore++;
		
		string url = website + "/gameupdateintdata.php";
	    WWWForm form = new WWWForm();
	    form.AddField("userId", FirstVars.onlineId);
	    form.AddField("key", key);
	    form.AddField("dataInt", dataInt);
	    form.AddField("isStoring", isStoring ? 1 : 0);
	    WWW web = new WWW(url, form);
		yield return web;
		
		
		if (web.error != null)
		{
			Debug.Log("Error on update " + key + ": " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on update " + key + ": " + web.text);
		}
		else if (!isStoring)
		{
			int number;
			if (int.TryParse(web.text, out number))
			{
				if (isFloat)
				{
					// Example: a reply of -2800 stores -28 as the float pref.
					PlayerPrefs.SetFloat(FirstVars.currentProfile + key, number/100f);
				}
				else
				{
					PlayerPrefs.SetInt(FirstVars.currentProfile + key, number);
				}
			}
			// A non-numeric reply leaves the pref unchanged, but this line logs it as loaded
			// anyway.
			Debug.Log("Loaded int data for " + key + " = " + web.text);
		}
		else
		{
			Debug.Log("Saved int data for " + key + " = " + dataInt);
		}
		
		saveSemaphore--;
	}


	//more advanced functions

	void SaveCurrentLevelInst()
	{
		// Experience and name go out for any scene except the intro; which other data is sent
		// depends on the scene name.
		if (FirstVars.onlineId == 0)return;
		//don't save when intro scene
		if (currentLoadedLevel == "Intro" || currentLoadedLevel == string.Empty)return;

		UpdateExperienceInst();
		UpdateNameInst();
		// Each case saves the data edited in that scene, then falls through to stamp the scene;
		// cases that return write no stamp here.
		switch(currentLoadedLevel)
		{
		case "1BoyGirl":
			break;
		case "AvatarBoy":
		case "AvatarGirl":
			// Colors go out as a comma-joined string of four floats; the item choices go out as
			// int indices, with -1 when unset.
			SaveClothingColor("Skin");
			SaveClothingColor("Hair");
			SaveClothingColor("Eyes");

			UpdateIntDataInst("Glasses", PlayerPrefs.GetInt(FirstVars.currentProfile + "Glasses", -1), true);
			UpdateIntDataInst("Hair", PlayerPrefs.GetInt(FirstVars.currentProfile + "Hair", -1), true);
			UpdateIntDataInst("Hat", PlayerPrefs.GetInt(FirstVars.currentProfile + "Hat", -1), true);
			UpdateIntDataInst("Pants", PlayerPrefs.GetInt(FirstVars.currentProfile + "Pants", -1), true);
			UpdateIntDataInst("Shirt", PlayerPrefs.GetInt(FirstVars.currentProfile + "Shirt", -1), true);
			UpdateIntDataInst("Shoe", PlayerPrefs.GetInt(FirstVars.currentProfile + "Shoe", -1), true);
			break;
		case "TrainEditor2":
			SaveClothingColor("TrainSkin");
			SaveClothingColor("TrainEyes");

			UpdateIntDataInst("TrainBack", PlayerPrefs.GetInt(FirstVars.currentProfile + "TrainBack", -1), true);
			UpdateIntDataInst("TrainHat", PlayerPrefs.GetInt(FirstVars.currentProfile + "TrainHat", -1), true);
			UpdateIntDataInst("TrainDecal", PlayerPrefs.GetInt(FirstVars.currentProfile + "TrainDecal", -1), true);
			UpdateIntDataInst("TrainColor", PlayerPrefs.GetInt(FirstVars.currentProfile + "TrainColor", -1), true);
			break;
		case "StationTestFinal":
			// The quest path stamps "StationTestFinal" itself inside SaveQuestInst, and only if
			// the quest is actually saved.
			SaveHigherQuestInst(QuestManager.currentQuest.name);
			return;
		// Unlisted scenes send experience and name but no timestamp.
		default:
			return;
		}

		SaveTimeStamp(currentLoadedLevel);
	}

	void LoadEverythingInst()
	{
		if (FirstVars.onlineId == 0)return;

		//update the time played to restart calculation
		UpdateTimePlayed(true, true);

		// UpdateTimePlayed is called first with reset, which zeroes PlayTime and starts a new
		// session clock before anything is loaded.
		StartCoroutine(LoadEverythingCR());
	}

	/// <summary>
	/// Loads only the sections whose local timestamp is missing after the server stamps have been
	/// compared.
	/// </summary>
	IEnumerator LoadEverythingCR()
	{
		// Held for the whole load, so a wait on the semaphores also covers the gap between the
		// timestamps and the data loads.
		saveSemaphore++;
		// A local stamp older than the server's is deleted here, so a missing key below means the
		// server has newer data or there was never a local save.
		LoadTimeStamps();

		while(timeStampSemaphore > 0)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// Mail is checked once the timestamps are settled; this call has no login check of its
		// own.
		CheckMyMailInst();

			if (!PlayerPrefs.HasKey(FirstVars.currentProfile + "1BoyGirlTimeStamp"))
			{
				UpdateNameInst();
			}

		// Avatar data is loaded only when neither avatar scene has a local stamp; if either one
		// has, the local looks are kept.
		if (!PlayerPrefs.HasKey(FirstVars.currentProfile + "AvatarBoyTimeStamp") && !PlayerPrefs.HasKey(FirstVars.currentProfile + "AvatarGirlTimeStamp"))
		{
			LoadClothingColor("Skin");
			LoadClothingColor("Hair");
			LoadClothingColor("Eyes");

			UpdateIntDataInst("Glasses", 0, false);
			UpdateIntDataInst("Hair", 0, false);
			UpdateIntDataInst("Hat", 0, false);
			UpdateIntDataInst("Pants", 0, false);
			UpdateIntDataInst("Shirt", 0, false);
			UpdateIntDataInst("Shoe", 0, false);
		}

		if (!PlayerPrefs.HasKey(FirstVars.currentProfile + "TrainEditor2TimeStamp"))
		{
			LoadClothingColor("TrainSkin");
			LoadClothingColor("TrainEyes");

			UpdateIntDataInst("TrainBack", 0, false);
			UpdateIntDataInst("TrainHat", 0, false);
			UpdateIntDataInst("TrainDecal", 0, false);
			UpdateIntDataInst("TrainColor", 0, false);
		}
		if (!PlayerPrefs.HasKey(FirstVars.currentProfile + "StationTestFinalTimeStamp"))
		{
			LoadQuestInst();
		}
		// Released only after every load below has started, so code that waits on the counters
		// cannot run between the two phases.
		saveSemaphore--;
	}

	/// <summary>
	/// Sends the profile's color components for the key; skipped while logged out.
	/// </summary>
	void SaveClothingColor(string key)
	{
		if (FirstVars.onlineId == 0)return;
		
		StartCoroutine(UpdateColorCR(key, true));
	}	

	void LoadClothingColor(string key)
	{
		if (FirstVars.onlineId == 0)return;
		
		StartCoroutine(UpdateColorCR(key, false));
	}	

	/// <summary>
	/// Shares the generic data endpoint: colors travel as "r,g,b,a" strings under the given key.
	/// </summary>
	IEnumerator UpdateColorCR(string key, bool isStoring)
	{
		saveSemaphore++;
		
		string url = website + "/gameupdatedata.php";
		string dataString = string.Empty;

		// Any missing component is read as 0; an empty dataString is sent on load.
		if (isStoring)
		{
			Color clothingColor;
			clothingColor.r = PlayerPrefs.GetFloat(FirstVars.currentProfile + key + "R", 0f);
			clothingColor.g = PlayerPrefs.GetFloat(FirstVars.currentProfile + key + "G", 0f);
			clothingColor.b = PlayerPrefs.GetFloat(FirstVars.currentProfile + key + "B", 0f);
			clothingColor.a = PlayerPrefs.GetFloat(FirstVars.currentProfile + key + "A", 0f);
		
			// Invariant culture keeps the decimal point as '.', so a comma-decimal locale cannot
			// add extra separators to the string.
			dataString = clothingColor.r.ToString(CultureInfo.InvariantCulture) + "," + clothingColor.g.ToString(CultureInfo.InvariantCulture) + "," + clothingColor.b.ToString(CultureInfo.InvariantCulture) + "," + clothingColor.a.ToString(CultureInfo.InvariantCulture);
		}
		
		WWWForm form = new WWWForm();
		form.AddField("userId", FirstVars.onlineId);
		form.AddField("key", key);
		form.AddField("dataString", dataString);
		form.AddField("isStoring", isStoring ? 1 : 0);
		WWW web = new WWW(url, form);
		yield return web;
		
		
		if (web.error != null)
		{
			Debug.Log("Error on update " + key + ": " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on update " + key + ": " + web.text);
		}
		else if (!isStoring)
		{
			string[] colors = web.text.Split(',');
			float r;
			float g;
			float b;
			float a;
			// Only a reply with exactly four parsable numbers is applied; anything else leaves all
			// four prefs as they were.
			if (colors.Length == 4 && float.TryParse(colors[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r) && float.TryParse(colors[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g) && float.TryParse(colors[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b) && float.TryParse(colors[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a))
			{
				PlayerPrefs.SetFloat(FirstVars.currentProfile + key + "R", r);
				PlayerPrefs.SetFloat(FirstVars.currentProfile + key + "G", g);
				PlayerPrefs.SetFloat(FirstVars.currentProfile + key + "B", b);
				PlayerPrefs.SetFloat(FirstVars.currentProfile + key + "A", a);
				Debug.Log("Loaded color for " + key);

			}
		}
		else
		{
			Debug.Log("Saved color for " + key);
		}
		
		saveSemaphore--;
	}			

	/// <summary>
	/// Stamps whichever scene is loaded; an empty scene name is passed through as it is.
	/// </summary>
	public void SaveTimeStamp()
	{
		SaveTimeStamp(currentLoadedLevel);
	}


	void SaveTimeStamp(string levelName)
	{
		if (FirstVars.onlineId == 0)return;

		StartCoroutine(UpdateTimeStampCR(levelName, true));
	}

	/// <summary>
	/// Requests the server stamp of each scene that has saved data; the replies are compared in
	/// UpdateTimeStampCR.
	/// </summary>
	void LoadTimeStamps()
	{
		if (FirstVars.onlineId == 0)return;

		//load all timestamps
		StartCoroutine(UpdateTimeStampCR("1BoyGirl", false));
		StartCoroutine(UpdateTimeStampCR("AvatarBoy", false));
		StartCoroutine(UpdateTimeStampCR("AvatarGirl", false));
		StartCoroutine(UpdateTimeStampCR("TrainEditor2", false));
		StartCoroutine(UpdateTimeStampCR("StationTestFinal", false));
	}

	/// <summary>
	/// Removing the stamps makes the next LoadEverything pull every section from the server.
	/// </summary>
	void ResetTimeStamps()
	{
		PlayerPrefs.DeleteKey(FirstVars.currentProfile + "1BoyGirlTimeStamp");
		PlayerPrefs.DeleteKey(FirstVars.currentProfile + "AvatarBoyTimeStamp");
		PlayerPrefs.DeleteKey(FirstVars.currentProfile + "AvatarGirlTimeStamp");
		PlayerPrefs.DeleteKey(FirstVars.currentProfile + "TrainEditor2TimeStamp");
		PlayerPrefs.DeleteKey(FirstVars.currentProfile + "StationTestFinalTimeStamp");

		Debug.Log("Deleted all timestamps");
	}

	IEnumerator UpdateTimeStampCR(string levelName, bool isStoring)
	{
		timeStampSemaphore++;
		
		string url = website + "/gameupdatetimestamp.php";
		// Local clock time is used both as the value sent on store and as the local copy.
		string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

		if (isStoring)
		{
			//set last active timestamp
			PlayerPrefs.SetString(FirstVars.currentProfile + levelName + "TimeStamp", timestamp);
		}

		// The local stamp is written before the request, so it stays set even if the store fails.
		WWWForm form = new WWWForm();
		form.AddField("userId", FirstVars.onlineId);
		form.AddField("level", levelName);
		form.AddField("timestamp", timestamp);
		form.AddField("isStoring", isStoring ? 1 : 0);
		WWW web = new WWW(url, form);
		yield return web;
		
		
		if (web.error != null)
		{
			Debug.Log("Error on timestamp for " + levelName + ": " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on timestamp for " + levelName + ": " + web.text);
		}
		//if loading, check if the new timestamp is newer than the stored one and delete the timestamp if it is
		else if (!isStoring)
		{
			//format: yyyy-MM-dd HH:mm:ss
			
			Debug.Log("Loaded timestamp for " + levelName + ": " + web.text + "; local is " +  PlayerPrefs.GetString(FirstVars.currentProfile + levelName + "TimeStamp", string.Empty));

			DateTime serverTimeStamp;
			DateTime localTimeStamp;

			// A missing or unparsable local stamp skips the comparison; the key is absent anyway,
			// so the section is loaded.
			if (DateTime.TryParse(web.text, out serverTimeStamp) && DateTime.TryParse(PlayerPrefs.GetString(FirstVars.currentProfile + levelName + "TimeStamp", string.Empty), out localTimeStamp))
			{
				Debug.Log("Timestamp updating");
				if (serverTimeStamp > localTimeStamp)
				{
					// Deleting the key is what marks this scene's data for reload in
					// LoadEverythingCR.
					PlayerPrefs.DeleteKey(FirstVars.currentProfile + levelName + "TimeStamp");
				}
			}
		}
		else
		{
			Debug.Log("Saved timestamp for " + levelName + ": " + timestamp);
		}

		timeStampSemaphore--;
	}



	void CheckMyMailInst()
	{
		StartCoroutine(CheckMyMailCR());
	}

	/// <summary>
	/// Asks for a newer mail message and keeps at most one in prefs, removing it once its expiry
	/// date has passed.
	/// </summary>
	IEnumerator CheckMyMailCR()
	{
		//first, find out the last mail message received

		int currentMailId = 0;
		// A null result, for example from an empty string, leaves the current id at 0.
		DBMail dbMailLocal = DBMail.DecodeMailMessage(PlayerPrefs.GetString(FirstVars.currentProfile + "MailString", string.Empty));
		if (dbMailLocal != null)
		{
			currentMailId = dbMailLocal.messageId;
		}
		//check last max message and highest seen message
		int lastSeenId = PlayerPrefs.GetInt(FirstVars.currentProfile + "LastMailSeen", 0);

		//don't need an update
		if (currentMailId > lastSeenId)yield break;

		// Reached only when the stored message id is not above the last seen id. Example: stored 4
		// and seen 5 asks the server; stored 6 and seen 5 returns without a request.
		mailSemaphore++;
		
		
		string url = website + "/gamegetmessage.php";
		WWWForm form = new WWWForm();
		form.AddField("lastSeen", lastSeenId);
		form.AddField("currentMail", currentMailId);
		WWW web = new WWW(url, form);
		yield return web;
		
		if (web.error != null)
		{
			Debug.Log("Error on mail check: " + web.error);
		}
		else if (web.text.Length > 6 && web.text.Substring(0,6) == "@error")
		{
			Debug.Log("Error on mail check: " + web.text);
		}
		else
		{
			// This exact reply text means nothing new; any other reply is decoded, and text that
			// fails to decode is ignored.
			if (web.text != "no new messages")
			{
				DBMail dbMailServer = DBMail.DecodeMailMessage(web.text);
				if (dbMailServer != null)
				{
					dbMailLocal = dbMailServer;
					// Stores the raw reply so the same decoder can rebuild the message next time.
					PlayerPrefs.SetString(FirstVars.currentProfile + "MailString", web.text);
					PlayerPrefs.SetInt(FirstVars.currentProfile + "NewMailReceived", 1);

					Debug.Log("New message received.");
				}
			}
			else
			{
				Debug.Log("No new messages");
			} 

			//check if the message is outdated
			if (dbMailLocal != null)
			{
				// Compared by date only: a message expiring today stays until the day after.
				DateTime today = DateTime.Now.Date;
				//if it is then delete it
				if (today > dbMailLocal.dateExpiry)
				{
					PlayerPrefs.SetString(FirstVars.currentProfile + "MailString", string.Empty);
					PlayerPrefs.SetInt(FirstVars.currentProfile + "NewMailReceived", 0);
				}
			}
		}		

		mailSemaphore--;
	}
}
