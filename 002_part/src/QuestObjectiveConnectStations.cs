/*
 * Main objective to visit two fixed XML stations in any order. An entry or exit at A or B sets
 * that station's flag and clears its quest mark; the objective is met once both flags are true.
 * Only the two flags are saved. On load, marks come back only for stations not yet visited, while
 * both highlights are restored.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class QuestObjectiveConnectStations : QuestMainObjective
{
	[XmlAttribute("StationA")] public string stationA;
	[XmlAttribute("StationB")] public string stationB;
	[XmlIgnore] public bool stationAEntered;
	[XmlIgnore] public bool stationBEntered;
	
	public override bool OnStart()
	{
		stationAEntered = false;
		stationBEntered = false;
		SetQuestMark( stationA, true );
		SetQuestMark( stationB, true );
		HighlightStation( stationA, true );
		HighlightStation( stationB, true );
		return true;
	}

	public override bool LoadState(BinaryReader bin)
	{
		stationAEntered = bin.ReadBoolean();
		stationBEntered = bin.ReadBoolean();
		if(stationAEntered == false) SetQuestMark( stationA, true );
		if(stationBEntered == false) SetQuestMark( stationB, true );
		HighlightStation( stationA, true );
		HighlightStation( stationB, true );
		return true;
	}

	public override string NextTarget()
	{
		// Reports A first, then B, whatever order they were visited in.
		if(stationAEntered == false) return stationA; 
		if(stationBEntered == false) return stationB; 
		return null;
	}
	
	public override void SaveState(BinaryWriter bin)
	{
		bin.Write(stationAEntered);
		bin.Write(stationBEntered);
	}
	
	public override bool CheckObjectives()
	{
		return(stationAEntered && stationBEntered);
	}

	public override void OnQuestComplete()
	{
		base.OnQuestComplete();
		HighlightStation( stationA, false );
		HighlightStation( stationB, false );
	}
	
	public override void OnEnteredStation(string stationName)
	{
		// The else-if means one visit updates at most one flag, checked against A first.
		if(stationName == stationA)
		{
			stationAEntered = true;
			SetQuestMark( stationA, false );
		}
		else if(stationName == stationB)
		{
			stationBEntered = true;
			SetQuestMark( stationB, false );
		}
	}	
	
	public override void OnLeftStation(string stationName)
	{
	    OnEnteredStation(stationName);
	}

	public override string GetSpecialName(string nameType)
	{
		switch(nameType)
		{
		case "%StationA": return stationA;
		case "%StationB": return stationB;
		default: return string.Empty;
		}
	}

	public override bool HasStation(string stationName)
	{
		return(stationName == stationA || stationName == stationB);
	}
    public override bool IsGeneric() {
        // Stations always come from XML, so this objective never makes QuestObjectives.HasGeneric
        // true.
        return false;
    }
}
