/*
 * Defines the XML-serializable quest list and the Quest type that passes game events on to its
 * objectives. QuestList is the root element holding Quest entries, and each Quest's attributes
 * carry a name, text ids and a follow-up quest name, with objectives and item additions nested
 * inside. After loading, OnLoad resolves scene objects shared by all quests through static fields,
 * OnStart or LoadState clears the shared active-station list, and station events end the quest
 * through questManager once all objectives are met.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System;

[XmlRoot("QuestList")]
public class QuestList
{
    [XmlElement("Quest")]
    public List<Quest> quests = new List<Quest>();
}

public class Quest : IBase
{
	[XmlAttribute("Name")]
	public string name;
    [XmlAttribute("TitleSID")]
    public int titleSID = -1;
    [XmlAttribute("DescriptionSID")]
    public int descriptionSID = -1;
    [XmlAttribute("CompletionSID")]
    public int completionSID = -1;
    [XmlAttribute("NextQuest")]
    public string nextQuest = string.Empty;
    [XmlIgnore]
    public QuestManager questManager;

    /// <summary>
    /// Static, so this list and the scene references are shared by every Quest instance, and the
    /// list is cleared whenever any quest starts or loads state.
    /// </summary>
    [XmlIgnore]
    public static List<Transform> activeStations = new List<Transform>();
    [XmlIgnore]
    public static GameObject stationColliders;
    [XmlIgnore]
    public static Transform minimapLabels;

    [XmlElement("Objectives")]
    public QuestObjectives questObjectives = new QuestObjectives();
    [XmlElement("AddItems")]
    public List<QuestAddItems> addItems = new List<QuestAddItems>();

    public Quest() 
    { 
    }

    public void OnLoad()
    {
        // Scene objects are found by name and hierarchy path, so renaming them in the scene breaks
        // these lookups.
        stationColliders = GameObject.Find("Station Colliders");
        minimapLabels = GameObject.Find("UI_Root_Track_Editor").transform.Find("UICamera/Anchor_Quest/MinimapLabels");

		questObjectives.OnLoad ();
    }

    public bool OnStart()
    {
        activeStations.Clear();

		return questObjectives.OnStart ();
    }

	public bool LoadState( BinaryReader bin )
	{
		// The stream must begin with the name written by SaveState; a different name returns false
		// without reading the objectives' data, leaving the reader just past the name.
		string n = bin.ReadString();

        if (n != name)
        {
            return false;
        }

        activeStations.Clear();

        return questObjectives.LoadState(bin);
    }

	public void SaveState( BinaryWriter bin )
    {
		bin.Write( name );

		questObjectives.SaveState (bin);
    }
    
    public void OnEnteredStation( string stationName )
    {
        // Incoming names have ue, ae and oe turned into umlauts before matching, so objective
        // station names are compared in umlaut form. EndQuest runs as soon as CheckObjectives
        // passes after either an enter or a leave.
        stationName = ReplaceUmlauts(stationName, true);
		questObjectives.OnEnteredStation (stationName);
		if (questObjectives.CheckObjectives())
        {
            questManager.EndQuest();
        }
    }

	public void OnLeftStation( string stationName )
    {
        stationName = ReplaceUmlauts(stationName, true);
		questObjectives.OnLeftStation (stationName);
		if (questObjectives.CheckObjectives())
        {
            questManager.EndQuest();
        }
    }

    public void OnEnteredItem(string itemType)
    {
        questObjectives.OnEnteredItem(itemType);
    }

    public static void GiveReward(QuestReward reward)
    {
        Globals.AddStarExperience("ScorePackage", reward.scorePackage);
    }

    public string GetTitleText()
    {
        string s = string.Empty;
        // Returns an empty string when no title id is set; CSVFile.Texts entries are delegates
        // invoked with this quest.
        if (titleSID != -1)
        {
            s += CSVFile.Texts[titleSID](this);
        }

        return s;
    }

    public string GetDescriptionText()
    {
        string s = string.Empty;
        if (descriptionSID != -1)
        {
			 s += CSVFile.Texts[descriptionSID](this) + "\r\n\r\n";
        }

		 s += questObjectives.GetObjectiveText(this);

        // Turns the literal two-character backslash-n sequences from the text table into real
        // newlines.
        return s.Replace("\\n","\n");
    }

    public string GetCompletionText()
    {
        string s = string.Empty;
        if (completionSID != -1)
        {
            s = CSVFile.Texts[completionSID](this);
        }

        return s.Replace("\\n", "\n");
    }

    public string GetSpecialName( string nameType )
    {
        return questObjectives.GetSpecialName(nameType);
    }

    /// <summary>
    /// Plain lowercase substring replacement in both directions; for example, with addUmlauts true
    /// "Mueller" becomes "Müller", and every other ue, ae or oe pair in the string is changed as
    /// well.
    /// </summary>
    public static string ReplaceUmlauts(string str, bool addUmlauts)
    {
        if (addUmlauts)
        {
            str = str.Replace("ue", "ü");
            str = str.Replace("ae", "ä");
            str = str.Replace("oe", "ö");
        }
        else
        {
            str = str.Replace("ü", "ue");
            str = str.Replace("ä", "ae");
            str = str.Replace("ö", "oe");
        }
        return str;
    }

    public bool HasStation(string stationName)
    {
        // Uses the same conversion as the station events, so lookups and events match on one
        // spelling.
        stationName = ReplaceUmlauts(stationName, true);
        return questObjectives.HasStation(stationName);
    }

    public bool IsGeneric()
    {
        return questObjectives.HasGeneric();
    }
}
