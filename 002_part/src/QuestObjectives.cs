/*
 * Holds a quest's objectives as read from XML and forwards calls to them. OnLoad must run after
 * deserialisation to fill the combined lists. It adds the main objectives in a fixed order
 * (connect stations, transport passengers, connect one station), then all secondary ones. Start,
 * save, load and station events go to each main objective in that order, which also fixes the
 * layout of the shared save stream. Item events go to the secondary objectives until one accepts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class QuestObjectives
{
	[XmlElement("ConnectStations")] public QuestObjectiveConnectStations connectStations;
	[XmlElement("TransportPassengers")] public QuestObjectiveTransportPassengers transportPassengers;
	[XmlElement("ConnectOneStation")] public QuestObjectiveConnectOneStation connectOneStation;
	[XmlElement("UseSpecialTile")] public List<QuestObjectiveUseSpecialTile> useSpecialTile = new List<QuestObjectiveUseSpecialTile>();
	[XmlElement("CollectItems")] public List<QuestObjectiveCollectItems> collectItems = new List<QuestObjectiveCollectItems>();
	
	/// <summary>
	/// Filled only by OnLoad; calling it twice would list every objective twice.
	/// </summary>
	[XmlIgnore] public List<QuestObjective> allObjectives = new List<QuestObjective>();
	[XmlIgnore] public List<QuestMainObjective> allMainObjectives = new List<QuestMainObjective>();
	[XmlIgnore] public List<QuestSecondaryObjective> allSecondaryObjectives = new List<QuestSecondaryObjective>();

	public void OnLoad()
	{
		// Each main kind appears at most once; absent elements stay null and are skipped.
		if(connectStations != null)
		{
			allObjectives.Add(connectStations);
			allMainObjectives.Add(connectStations);
		}
		if(transportPassengers != null)
		{
			allObjectives.Add(transportPassengers);
			allMainObjectives.Add(transportPassengers);
		}
		if(connectOneStation != null)
		{
			allObjectives.Add(connectOneStation);
			allMainObjectives.Add(connectOneStation);
		}
		foreach (QuestObjectiveUseSpecialTile specialTile in useSpecialTile) 
		{
			allObjectives.Add(specialTile);
			allSecondaryObjectives.Add(specialTile);
		}
		foreach (QuestObjectiveCollectItems collectItem in collectItems) 
		{
			allObjectives.Add(collectItem);
			allSecondaryObjectives.Add(collectItem);
		}
	}
	
	public bool OnStart()
	{
		foreach(QuestMainObjective objective in allMainObjectives)
		{
			// Stops at the first refusal; objectives before it have already marked their stations.
			if(!objective.OnStart()) return false;
		}
		return true;
	}
	
	public bool LoadState(BinaryReader bin)
	{
		foreach(QuestMainObjective objective in allMainObjectives)
		{
			if(!objective.LoadState(bin)) return false;
		}
		return true;
	}

	public void SaveState(BinaryWriter bin)
	{
		// Written in list order, the same order LoadState reads in.
		foreach(QuestMainObjective objective in allMainObjectives)
		{
			objective.SaveState(bin);
		}
	}

	public void OnEnteredStation(string stationName)
	{
		foreach(QuestMainObjective objective in allMainObjectives)
		{
			objective.OnEnteredStation(stationName);
		}
	}
	
	public void OnLeftStation(string stationName)
	{
		foreach(QuestMainObjective objective in allMainObjectives)
		{
			objective.OnLeftStation(stationName);
		}
	}
        
	public void OnEnteredItem(string itemType)
	{
		bool result = false;
		foreach(QuestSecondaryObjective objective in allSecondaryObjectives)
		{
			result = objective.OnEnteredItem(itemType);
			// The first accepting objective takes the item, so two objectives of the same type
			// never both count it.
			if(result) break;
		}
	}
	
	/// <summary>
	/// Once one main objective fails, the &amp;&amp; skips the CheckObjectives of the rest; rewards
	/// for all objectives, secondary included, are handed out only once all main ones are cleared.
	/// </summary>
	public bool CheckObjectives()
	{
		bool cleared = true;
		foreach(QuestMainObjective objective in allMainObjectives)
		{
			cleared = cleared && objective.CheckObjectives();
		}
		if(cleared)
		{
			// Each objective decides its own payout; the counting ones pay only if their count
			// reached Number.
			foreach(QuestObjective objective in allObjectives)
			{
				objective.OnQuestComplete();
			}
		}
		return cleared;
	}
	
	public string GetSpecialName(string nameType)
	{
		string result = string.Empty;
		foreach(QuestMainObjective objective in allMainObjectives)
		{
			// The first non-empty answer wins: %StationB comes from the connect-stations objective
			// if present, else from transport passengers.
			result = objective.GetSpecialName(nameType);
			if(result.Length > 0) break;
		}
		return result;
	}

	public string GetObjectiveText(Quest quest)
	{
		string result = string.Empty;

		foreach(QuestObjective objective in allObjectives)
		{
			result += objective.GetObjectiveText(quest);
		}
		
		return result;
	}
	public bool HasStation(string stationName)
	{
		foreach(QuestMainObjective objective in allMainObjectives)
		{
			if(objective.HasStation(stationName)) return true;
		}
		return false;
	}
    public bool HasGeneric() {
        foreach(QuestMainObjective objective in allMainObjectives)
        {
            if(objective.IsGeneric()) return true;
        }
        return false;
    }
}
