/*
 * Base for quest objectives: each has an optional text ID and a reward read from XML, plus shared
 * helpers for the station map. Connected cities come from a per-profile PlayerPrefs string parsed
 * into a flags value. The disconnected set is derived from it, and both are cached as arrays of
 * city names. SetQuestMark and HighlightStation switch a station's quest mark, minimap icon and
 * label colour, and keep Quest.activeStations in step.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class QuestObjective
{
	[XmlAttribute("ObjectiveSID")] public int objectiveSID = -1;
	[XmlElement("Reward")] public QuestReward reward = new QuestReward();
	
    /// <summary>
    /// None means the value has not been read yet, so while no city is connected the getter reads
    /// PlayerPrefs again on every call.
    /// </summary>
    [XmlIgnore] ECitiesFlags connectedCities;

    [XmlIgnore]
    protected ECitiesFlags ConnectedCities
    {
        get
        {
            if(connectedCities == ECitiesFlags.None)
            {
                string citiesString = PlayerPrefs.GetString(FirstVars.currentProfile+"ConnectedCities", "None");
                // Enum.Parse accepts a single name or comma-separated names and throws on any
                // other text.
                connectedCities = (ECitiesFlags)System.Enum.Parse(typeof(ECitiesFlags), citiesString);
            }
            return connectedCities;
        }
	}
	
    [XmlIgnore]
	protected ECitiesFlags DisconnectedCities
	{
		get
		{
            // XOR with the full city set clears the connected ones. With Berlin and Hamburg
            // connected, the rest remain; with none connected, all remain; with all connected, the
            // value is None.
            return (ECitiesFlags.Berlin | ECitiesFlags.Wolfsburg 
                | ECitiesFlags.Hannover | ECitiesFlags.Dortmund 
                | ECitiesFlags.Hamburg | ECitiesFlags.Dresden 
                | ECitiesFlags.Leipzig | ECitiesFlags.Duisburg 
                | ECitiesFlags.Duesseldorf | ECitiesFlags.Frankfurt 
                | ECitiesFlags.Koeln | ECitiesFlags.Aachen 
                | ECitiesFlags.Bonn | ECitiesFlags.Koblenz 
                | ECitiesFlags.Mainz | ECitiesFlags.Mannheim 
                | ECitiesFlags.Darmstadt | ECitiesFlags.Heidelberg 
                | ECitiesFlags.Kaiserslautern | ECitiesFlags.Saarbruecken 
                | ECitiesFlags.Karlsruhe | ECitiesFlags.Freiburg 
                | ECitiesFlags.Stuttgart | ECitiesFlags.Ulm 
                | ECitiesFlags.Augsburg | ECitiesFlags.Muenchen 
                | ECitiesFlags.Nuernberg | ECitiesFlags.Passau) 
                ^ ConnectedCities;
		}
	}

    [XmlIgnore]
    string[] connectedCitiesArray;
    [XmlIgnore]
    protected string[] ConnectedCitiesArray
    {
        get
        {
            if(connectedCitiesArray == null)
            {
                // Splitting the enum text on ", " gives one name per city. With no city set the
                // text is "None", so the array is {"None"}. The array is built once per instance
                // and is not refreshed afterwards.
                connectedCitiesArray = ConnectedCities.ToString().Split(new string[]{", "}, System.StringSplitOptions.None);
            }
            return connectedCitiesArray;
        }
    }

    [XmlIgnore]
    string[] disconnectedCitiesArray;
    [XmlIgnore]
    protected string[] DisconnectedCitiesArray
    {
        get
        {
            if(disconnectedCitiesArray == null)
            {
                disconnectedCitiesArray = DisconnectedCities.ToString().Split(new string[]{", "}, System.StringSplitOptions.None);
            }
            return disconnectedCitiesArray;
        }
    }
    
	public virtual void OnQuestComplete()
	{
		Quest.GiveReward(reward);
	}
	
	public string GetObjectiveText(Quest quest)
	{	
		string result = string.Empty;
		
		// A negative ID means no text. Otherwise the CSVFile.Texts entry is called with the quest
		// and followed by a blank line, which separates it from the next objective's text.
		if(objectiveSID >= 0)
		{
            result += CSVFile.Texts[objectiveSID](quest);
            result+= "\r\n\r\n";
        }

		return result;
	}
	
	protected void SetQuestMark(string station, bool active)
	{
		station = Quest.ReplaceUmlauts(station, false);

		Transform go = Quest.stationColliders.transform.Find(station);
		// An unknown station changes nothing: no mark, no icon and no activeStations update.
		if(go != null)
		{
			Transform qm = go.Find("QuestMark");
			if(qm != null)
			{
				qm.gameObject.SetActive(active);
			}
			Transform mi = go.Find("MinimapIcon");
			if(mi != null)
			{
				mi.gameObject.SetActive(active);
			}
			if(active == true)
			{
				if(Quest.activeStations.Contains(go) == false) Quest.activeStations.Add(go);
			}
			else
			{
				Quest.activeStations.Remove(go);
			}
		}
	}
	
	protected void HighlightStation(string station, bool active)
	{
		station = Quest.ReplaceUmlauts(station, false);
		
		Transform label = Quest.minimapLabels.Find(station);
		if(label != null)
		{
			UILabel comp = label.GetComponent<UILabel>();
            // Black marks a quest station and white restores the label; a station without a label
            // is skipped.
            comp.color = active == true ? Color.black : Color.white;
		}
	}
}

/// <summary>
/// Only connect stations, transport passsengers, connect one station exist as main objectives. 
/// All other objectives have to be secondary.
/// </summary>
public abstract class QuestMainObjective : QuestObjective
{
	public abstract void OnEnteredStation(string stationName);
	public abstract void OnLeftStation(string stationName);
	public abstract bool CheckObjectives();
	public abstract string GetSpecialName(string nameType);
	public abstract bool OnStart();
	public abstract bool HasStation(string stationName);
	/// <summary>
	/// SaveState and LoadState share one stream with the other main objectives, so each must read
	/// exactly what it wrote.
	/// </summary>
	public abstract void SaveState(BinaryWriter bin);
	public abstract bool LoadState(BinaryReader bin);
    public abstract bool IsGeneric();
    public abstract string NextTarget();
}

public abstract class QuestSecondaryObjective : QuestObjective
{
    /// <summary>
    /// True means the item was counted, which stops it from reaching later secondary objectives.
    /// </summary>
    public abstract bool OnEnteredItem(string itemType);
}
