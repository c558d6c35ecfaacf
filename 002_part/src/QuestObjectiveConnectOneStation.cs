/*
 * Main objective to reach a single station. With Generic set, OnStart picks a random disconnected
 * city, and SaveState/LoadState persist that choice; otherwise the XML station is used and nothing
 * is written. The station is marked and highlighted at start and at load. Its mark is cleared on
 * entry and its highlight removed at completion.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class QuestObjectiveConnectOneStation : QuestMainObjective
{
	[XmlAttribute("Station")] public string station;
	[XmlAttribute("Generic")] public bool generic;
	[XmlIgnore] bool stationEntered;
	
	public override bool OnStart()
	{
		// Picks a random unconnected city; the int Random.Range excludes its upper bound, so the
		// count itself is passed to draw from the whole list.
		if(generic)
		{
			int numberOfDisconnectedCities = DisconnectedCitiesArray.Length;

            // skip quest, all stations are connected
            if(numberOfDisconnectedCities == 1 && DisconnectedCitiesArray[0] == "None") return false;

            int stationIndex = Random.Range(0, numberOfDisconnectedCities);

			station = Quest.ReplaceUmlauts(DisconnectedCitiesArray[stationIndex],true);
		}
		SetQuestMark( station, true );
		HighlightStation( station, true );
		// The entered flag is not saved, so LoadState leaves it as it stands.
		stationEntered = false;
		return true;
	}
	
	public override string NextTarget()
	{	
		if(stationEntered == false) return station; 
		return null;
	}
	
	public override void SaveState(BinaryWriter bin)
	{
		if(generic)
		{
			bin.Write(station);
		}
	}
	
	public override bool LoadState(BinaryReader bin)
	{
		if(generic)
		{
			station = bin.ReadString();
		}
		SetQuestMark( station, true );
		HighlightStation( station, true );
		return true;
	}

	public override bool CheckObjectives()
	{
		return stationEntered;
	}
	
	public override void OnQuestComplete()
	{
		base.OnQuestComplete();
		HighlightStation( station, false );
	}
	
	public override void OnEnteredStation(string stationName)
	{
		if(stationName == station)
		{
			stationEntered = true;
			SetQuestMark( station, false );
		}
	}	
	
	public override void OnLeftStation(string stationName)
	{
	    // Leaving counts as entering, so a station reported only on exit still completes the
	    // objective.
	    OnEnteredStation(stationName);
	}

	public override string GetSpecialName(string nameType)
	{
		switch(nameType)
		{
		// Any other name gives an empty string, which QuestObjectives.GetSpecialName treats as no
		// answer and moves on.
		case "%StationA": return station;
		default: return string.Empty;
		}
	}

	public override bool HasStation(string stationName)
	{
		return(stationName == station);
    }
    public override bool IsGeneric() {
        return generic;
    }
}
