/*
 * Loads quest definitions from an XML resource, activates the profile's current quest and advances
 * along the quest chain. Awake fills a name-keyed dictionary of Quest objects, and Start
 * initialises Globals and loads the quest name stored in PlayerPrefs, defaulting to Quest 1.
 * LoadQuest places the quest's items, then either restores a saved binary state kept as Base64 or
 * starts the quest fresh, and moves to the next quest if either step returns false. EndQuestCR
 * halts the train, waits for passenger jumps and the end panel, may show a tutorial message, saves
 * progress and then calls LoadNextQuest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;

public class QuestManager : MonoBehaviour {

	/// <summary>
	/// Set to null when the chain runs out in LoadNextQuest; SaveQuestState and InitializeQuest
	/// return early in that case.
	/// </summary>
	public static Quest currentQuest;
	
	private Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
	public GameObject questPanel;
	public GameObject[] questHideButtons;
	public GameObject endQuestPanel;
	public UIButton[] disabledButtons;
	public ChangeSpeed speedKnob;
	public GameObject tutorialAnchor;
	public UILabel tutorialLabel;
	public CameraController cameraController;
	
	private void LoadQuestsFromXML(){
		QuestList loadedQuests = LoadFromTextAsset();
		// Each quest receives OnLoad before it is keyed by its name, and the names must be unique
		// for Dictionary.Add to succeed.
		for(int c=0; c<loadedQuests.quests.Count; c++){
			loadedQuests.quests[c].OnLoad();
			quests.Add(loadedQuests.quests[c].name, loadedQuests.quests[c]);
		}
	}

	private QuestList LoadFromTextAsset(){
		QuestList loadedQuests = new QuestList();
		// Any failure while loading or parsing is logged, and the freshly constructed QuestList is
		// returned instead.
		try{
			TextAsset textAsset = Resources.Load("Quests") as TextAsset;
			XmlSerializer questSerializer=new XmlSerializer(typeof(QuestList));
			XmlReaderSettings xmlSettings = new XmlReaderSettings();
			// With a null resolver, the reader does not fetch external resources referenced by the
			// document.
			xmlSettings.XmlResolver = null;
			loadedQuests = (QuestList)questSerializer.Deserialize(XmlReader.Create(new StringReader(textAsset.text), xmlSettings));
		} catch (Exception ex){
			Debug.Log("ERROR loading quests file: "+ex.Message);
		}
		return loadedQuests;
	}
	
	private QuestList LoadFromFile(){
		// Reads Quests.xml from the working directory when it exists, and otherwise falls back to
		// the bundled resource.
		if(File.Exists("Quests.xml")){
			QuestList loadedQuests = new QuestList();
			try{
				StreamReader textReader = new StreamReader("Quests.xml");
				XmlSerializer questSerializer=new XmlSerializer(typeof(QuestList));
				XmlReaderSettings xmlSettings = new XmlReaderSettings();
				xmlSettings.XmlResolver = null;
				loadedQuests = (QuestList)questSerializer.Deserialize(XmlReader.Create(textReader, xmlSettings));
			} catch (Exception ex){
				Debug.Log("ERROR loading quests file: "+ex.Message);
			}
			return loadedQuests;
		}
		else{
			return LoadFromTextAsset();
		}
	}
	
	private void Awake(){
		LoadQuestsFromXML();
	}
	
	private void Start(){
		// Globals is initialised first because InitializeQuest uses Globals.VoiceOverHandler.
		Globals.Initialize();
		
		string lastQuest = PlayerPrefs.GetString(FirstVars.currentProfile + "CurrentQuest", "Quest 1");
		LoadQuest(lastQuest);
	}
	
	private void LoadQuest(string questName){
		currentQuest = quests[questName];
		
		foreach(UIButton button in disabledButtons){
			button.isEnabled = true;
		}
		
		AddQuestItems();
		string questState = PlayerPrefs.GetString(FirstVars.currentProfile + "QuestState", string.Empty);
		// The stored state is read and then deleted straight away, so it exists again only after
		// SaveQuestState writes it.
		ResetQuestState();
		// If LoadState or OnStart returns false, this quest is skipped and the chain advances
		// without recording it as the current quest.
		if(questState != string.Empty){
			MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(questState));
			BinaryReader reader = new BinaryReader(memoryStream);
			if(!currentQuest.LoadState(reader)){
				LoadNextQuest();
				return;
			}
		}
		else{
			if(!currentQuest.OnStart()){
				LoadNextQuest();
				return;
			}
		}
		
		// Only a quest that loaded successfully is recorded locally and through OnlineManager.
		PlayerPrefs.SetString(FirstVars.currentProfile + "CurrentQuest", questName);
		OnlineManager.SaveQuest(questName);
		OnlineManager.CheckMyMail();
		InitializeQuest(questState != string.Empty);
	}
	
	public void SaveQuestState(){
		if(currentQuest == null)
			return;
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(memoryStream);
		currentQuest.SaveState(writer);
		try{
			// GetBuffer returns the stream's whole internal buffer, which can be longer than the
			// bytes written, so the saved string may end with unused zero bytes.
			PlayerPrefs.SetString(FirstVars.currentProfile + "QuestState", Convert.ToBase64String(memoryStream.GetBuffer()));
		}catch (Exception ex){
			Debug.Log("Save Error: "+ex.Message);
		}
	}
	
	private void ResetQuestState(){
		PlayerPrefs.DeleteKey(FirstVars.currentProfile + "QuestState");
	}
	
	private void AddQuestItems(){
		for(int c=0; c<currentQuest.addItems.Count; c++){
			UnityEngine.Object prefab = GetGamePrefab(currentQuest.addItems[c]);
			if(prefab){
				// deleteOlder removes every active scene object named after the prefab, both
				// clones and unsuffixed ones. Each is deactivated first because GameObject.Find
				// only returns active objects, and Destroy only takes effect at the end of the
				// frame, so the loop would otherwise keep finding the same object.
				if(currentQuest.addItems[c].deleteOlder){
					GameObject obsolete = null;
					while((obsolete = GameObject.Find(prefab.name+"(Clone)")) != null){
						obsolete.SetActive(false);
						Destroy(obsolete);
					}
					while((obsolete = GameObject.Find(prefab.name)) != null){
						obsolete.SetActive(false);
						Destroy(obsolete);
					}
				}
				bool addedSpecialStar = false;
				// Instantiate the items
				for(int i=0; i<currentQuest.addItems[c].items.Count; i++){
					QuestItem item = currentQuest.addItems[c].items[i];
					// QuestStar items whose x/z position is already recorded as collected are not
					// spawned again. Every spawned item is placed at height zero.
					if(currentQuest.addItems[c].type != "QuestStar" || !QuestStarCollector.IsStarCollected(item.x, item.z)){ // Not for QuestStar to improve performance
					Instantiate(prefab, new Vector3(item.x, 0.0f, item.z), Quaternion.identity);
					}
					// SpecialStar items are also registered with SpecialStarCollector, and the
					// whole added set is saved once after the loop.
					if(currentQuest.addItems[c].type == "SpecialStar"){
						SpecialStarCollector.AddStar(item.x, item.z, true);
						addedSpecialStar = true;
					}
				}
				if(addedSpecialStar)
					SpecialStarCollector.SaveAddedStars();
			}
		}
		if(currentQuest.IsGeneric() && currentQuest.name != "Generic0"){ // Not for StartQuest to improve performance
		RandomStarCollector.UpdateStars();
		}
	}
	
	private void InitializeQuest(bool fromLoadedState){
		if(currentQuest == null)
			return;
		currentQuest.questManager = this;
		questPanel.SetActive(true);
		foreach(GameObject button in questHideButtons){
			button.SetActive(false);
		}
		
		// The voice-over queue is stopped and cleared, then rebuilt with one entry per objective
		// in order.
		List<QuestObjective> objectives = currentQuest.questObjectives.allObjectives;
		Globals.VoiceOverHandler.StopQueue();
		Globals.VoiceOverHandler.ClearQueue();
		for(int o=0; o<objectives.Count; o++){
			Globals.VoiceOverHandler.AddVoiceOver(objectives[o].objectiveSID);
		}
		Globals.VoiceOverHandler.PlayQueue();
	
		// When the train starts at a station, the quest is told about that station right away.
		if(PlayerPrefs.HasKey(FirstVars.currentProfile + "LastStation") && FirstVars.trainOnStation)
			currentQuest.OnEnteredStation(PlayerPrefs.GetString(FirstVars.currentProfile + "LastStation"));
	}
	
	public void EndQuest(){
		StartCoroutine(EndQuestCR());
	}

	private IEnumerator EndQuestCR(){
		cameraController.SetTopCameraZoom(0f);
		FirstVars.trainSpeed = 0;
		cameraController.Rolling = false;
		FirstVars.trainOnStation = true;
		FirstVars.trainStopped = true;
		speedKnob.Deactivate();
		foreach(UIButton btn in disabledButtons){
			btn.isEnabled = false;
		}
		
		yield return new WaitForSeconds(1.0f);
		// Waits one second, then waits until PassengerManager reports no jumps, before showing the
		// end panel. The next loop holds until something else deactivates the panel.
		while(PassengerManager.IsJumping()){
			yield return null;
		}
		
		// The stop and knob deactivation are repeated because the passenger sequences awaited
		// above reactivate both when they finish.
		FirstVars.trainStopped = true;
		speedKnob.Deactivate();
		endQuestPanel.SetActive(true);
		while(endQuestPanel.activeInHierarchy){
			yield return null;
		}
		
		// Before the first generic quest, the tutorial anchor is shown. One frame passes before it
		// receives messages, and it is hidden after 19 seconds.
		if(currentQuest.nextQuest == "Generic0"){
			tutorialAnchor.SetActive(true);
			yield return null;
			SendMessageSetText textStruct = new SendMessageSetText();
			textStruct.textLabel = tutorialLabel;
			textStruct.SID = 15;
			Globals.Instance.SetText(textStruct);
			Globals.Instance.SetVoiceOver(16);
			tutorialAnchor.SendMessage("ShowTutMessageAnyway");
			yield return new WaitForSeconds(16+3);
			tutorialAnchor.SendMessage("Deactivate");
		}
		
		FirstVars.trainStopped = false;
		speedKnob.Activate();
		QuestStarCollector.ResetStars();
		
		// Progress is saved before the next quest is loaded.
		SaveLoadManager.SaveTracks();
		SaveLoadManager.SaveLocal();
		
		LoadNextQuest();
	}
	
	public void LoadNextQuest(){
		foreach(UIButton button in disabledButtons){
			button.isEnabled = true;
		}
		// A generic quest repeats Generic0 while fewer than 20 special stars are collected.
		// Otherwise the chain follows nextQuest, and a name with no matching quest ends the chain
		// and hides the object named QuestButton.
		if(currentQuest != null && currentQuest.IsGeneric() && SpecialStarCollector.GetStarCount() < 20){
			LoadQuest("Generic0");
		}
		else if(quests.ContainsKey(currentQuest.nextQuest)){
			LoadQuest(quests[currentQuest.nextQuest].name);
		}
		else{
			currentQuest = null;
			GameObject.Find("QuestButton").SetActive(false);
		}
	}
	
	/// <summary>
	/// The type Star maps to the QuestStar resource, and any other type loads the resource of that
	/// exact name. A null result makes AddQuestItems skip the entry.
	/// </summary>
	private UnityEngine.Object GetGamePrefab(QuestAddItems addItems){
		switch(addItems.type){
			case "Star":
				return Resources.Load("QuestStar");
			default:
				return Resources.Load(addItems.type);
		}
	}
	
	/// <summary>
	/// Builds one sample quest in code and adds it to the dictionary under the name TestQuest.
	/// </summary>
	public void BuildQuest(){
		Quest quest = new Quest();
		quest.name = "TestQuest";
		quest.titleSID = 1;
		quest.descriptionSID = 2;
		quest.nextQuest = "Quest3";
		
		quest.questObjectives.connectStations = new QuestObjectiveConnectStations();
		quest.questObjectives.connectStations.stationA = "Frankfurt";
		quest.questObjectives.connectStations.stationB = "Munich";
		quest.questObjectives.connectStations.reward.scorePackage = 1.0f;
		
		quest.questObjectives.transportPassengers = new QuestObjectiveTransportPassengers();
		quest.questObjectives.transportPassengers.stationA = "Frankfurt";
		quest.questObjectives.transportPassengers.stationB = "Munich";
		quest.questObjectives.transportPassengers.stationC = "Karlsruhe";
		quest.questObjectives.transportPassengers.specialPassenger = "Santa Claus";
		
		quest.questObjectives.connectOneStation = new QuestObjectiveConnectOneStation();
		quest.questObjectives.connectOneStation.station = "Berlin";

		QuestObjectiveUseSpecialTile useSpecialTile = new QuestObjectiveUseSpecialTile();
		useSpecialTile.type = "Bridge";
		useSpecialTile.number = 1;
		quest.questObjectives.useSpecialTile.Add(useSpecialTile);
		
		QuestObjectiveCollectItems collectItems = new QuestObjectiveCollectItems();
		collectItems.type = "QuestStar";
		collectItems.number = 3;
		quest.questObjectives.collectItems.Add(collectItems);
		
		QuestAddItems addItems = new QuestAddItems();
		addItems.type = "QuestStar";
		addItems.deleteOlder = true;
		addItems.items.Add(new QuestItem(20.0f,20.0f));
		addItems.items.Add(new QuestItem(8.5f,5.5f));
		quest.addItems.Add(addItems);
		
		quests.Add(quest.name, quest);
	}
	
	/// <summary>
	/// Writes all loaded quests to QuestsSave.xml in the working directory, overwriting that file;
	/// LoadFromFile reads Quests.xml instead.
	/// </summary>
	public void SaveQuests(){
		QuestList questList = new QuestList();
		foreach(Quest quest in quests.Values){
			questList.quests.Add(quest);
		}
		
		XmlSerializer questSerializer=new XmlSerializer(typeof(QuestList));
		StreamWriter textWriter = new StreamWriter("QuestsSave.xml", false);
		questSerializer.Serialize(textWriter, questList);
		textWriter.Close();
	}
}
