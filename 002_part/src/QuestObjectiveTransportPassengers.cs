/*
 * Main objective for carrying passengers: the train starts at A, serves B and, if set, C, then
 * must end back at A. Station events update the visit flags, call PassengerManager's JumpIn,
 * JumpOut and spawn methods, and stop the train through FirstVars. Generic quests draw distinct
 * stations and a passenger text at random in OnStart. SaveState and LoadState write and read the
 * same fields in the same order, and LoadState rebuilds marks, passengers and highlights from the
 * saved flags.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class QuestObjectiveTransportPassengers : QuestMainObjective
{
	[XmlAttribute("StationA")] public string stationA;
	[XmlAttribute("StationB")] public string stationB;
	[XmlAttribute("StationC")] public string stationC;
	[XmlAttribute("SpecialPassenger")] public string specialPassenger;
	[XmlAttribute("Generic")] public bool generic;
	[XmlIgnore] public bool stationAEntered;
	[XmlIgnore] public bool stationBEntered;
	[XmlIgnore] public bool stationCEntered;
	/// <summary>
	/// Last station passed to either event, even one outside the quest; CheckObjectives needs it to
	/// equal A.
	/// </summary>
	[XmlIgnore] string lastStation = string.Empty;
    [XmlIgnore] string[] possiblePassengers = new string[]{"den Wikinger",
                        "den Abenteurer","den Weihnachtsmann",
                        "den Osterhase","die Astronautin","den Feuerwehrmann"};

	public override bool OnStart()
	{
		// Generic quests pick distinct random stations from the connected cities. Random.Range
		// with ints excludes its upper bound, so A is drawn from all n cities, B from the n-1
		// others and C from the n-2 left.
		if(generic)
		{
            int numberOfConnectedCities = ConnectedCitiesArray.Length;

            // Distinct A and B need at least two cities. With none connected the array is
            // {"None"}, which still has length one, so that case is refused too.
            if(numberOfConnectedCities < 2) return false;

            int stationAIndex = Random.Range(0, numberOfConnectedCities);
            int stationBIndex = Random.Range(0, numberOfConnectedCities-1);
            // Shifting up past A's index skips it: with 5 cities and A=2, draws 0, 1, 2, 3 become
            // 0, 1, 3, 4.
            if(stationBIndex >= stationAIndex) stationBIndex++;

            int stationCIndex = numberOfConnectedCities < 3 || stationC == string.Empty 
                                ? -1 : Random.Range(0, numberOfConnectedCities-2);

            if(stationCIndex != -1)
            {
                // Shift past the lower of A and B first, then the higher. With 5 cities, A=1 and
                // B=3, draws 0, 1, 2 become 0, 2, 4, which are exactly the three unused indices.
                if(stationBIndex > stationAIndex)
                {
                    if(stationCIndex >= stationAIndex) stationCIndex++;
                    if(stationCIndex >= stationBIndex) stationCIndex++;
                }
                else
                {
                    if(stationCIndex >= stationBIndex) stationCIndex++;
                    if(stationCIndex >= stationAIndex) stationCIndex++;
                }
            }

			int specPass = Random.Range(0, possiblePassengers.Length);
            
            stationA = Quest.ReplaceUmlauts(ConnectedCitiesArray[stationAIndex],true);
            stationB = Quest.ReplaceUmlauts(ConnectedCitiesArray[stationBIndex],true);
            stationC = stationCIndex == -1 ? string.Empty : Quest.ReplaceUmlauts(ConnectedCitiesArray[stationCIndex],true);

			specialPassenger = possiblePassengers[specPass];
		}
		SetQuestMark( stationA, true );
		SetQuestMark( stationB, true );
		HighlightStation( stationA, true );
		HighlightStation( stationB, true );
		PassengerManager.SpawnPassengers(stationA);
		PassengerManager.SpawnPassengers(stationB);
		if(stationC != string.Empty) 
		{
			SetQuestMark( stationC, true );
			HighlightStation( stationC, true );
			PassengerManager.SpawnPassengers(stationC);
		}
		stationAEntered = false;
		stationBEntered = false;
		stationCEntered = false;
		return true;
	}

	public override string NextTarget()
	{	
		if(stationAEntered == false) return stationA;
		if(stationBEntered == false) return stationB;
		if(stationCEntered == false) return stationC;
		return null;
	}

	public override bool LoadState(BinaryReader bin)
	{
		if(generic)
		{
			stationA = bin.ReadString();
			stationB = bin.ReadString();
			stationC = bin.ReadString();
			specialPassenger = bin.ReadString();
		}
		lastStation = bin.ReadString();
		stationAEntered = bin.ReadBoolean();
		stationBEntered = bin.ReadBoolean();
		stationCEntered = bin.ReadBoolean();
		// A stop is redone if it is unvisited, or if FirstVars says the train stands at it as the
		// last station. In either case its passengers spawn again and its mark returns.
		if(stationAEntered == false || (FirstVars.trainOnStation == true && lastStation == stationA)) 
		{
			stationAEntered = false;
			PassengerManager.SpawnPassengers(stationA);
			SetQuestMark( stationA, true );
		}
		HighlightStation( stationA, true );
		if(stationBEntered == false || (FirstVars.trainOnStation == true && lastStation == stationB)) 
		{
			stationBEntered = false;
			PassengerManager.SpawnPassengers(stationB);
			SetQuestMark( stationB, true );
		}
		else if(stationC == string.Empty)
		{
			SetQuestMark( stationA, true );
		}
		HighlightStation( stationB, true );
		if(stationC != string.Empty)
		{
			if(stationCEntered == false || (FirstVars.trainOnStation == true && lastStation == stationC)) 
			{
				stationCEntered = false;
				SetQuestMark( stationC, true );
				HighlightStation( stationC, true );
				PassengerManager.SpawnPassengers(stationC);
			}
			else if(stationBEntered == true)
			{
				SetQuestMark( stationA, true );
			}
		}
		// If the game was saved while travelling after A, with a stop still open, the passengers
		// are put back on the train.
		if(FirstVars.trainOnStation == false && stationAEntered == true)
		{
			if(stationBEntered == false || (stationC != string.Empty && stationCEntered == false))
			{
				PassengerManager.SpawnToTrain();
			}
		}
		return true;
	}

	public override void SaveState(BinaryWriter bin)
	{
		if(generic)
		{
			bin.Write(stationA);
			bin.Write(stationB);
			bin.Write(stationC);
			bin.Write(specialPassenger);
		}
		bin.Write(lastStation);
		bin.Write(stationAEntered);
		bin.Write(stationBEntered);
		bin.Write(stationCEntered);
	}
	
	public override bool CheckObjectives()
	{
		// With C empty this means: started at A, served B, and the last station seen is A again.
		return( stationAEntered && stationBEntered && (stationC == string.Empty || stationCEntered) && lastStation == stationA );
	}

	public override void OnQuestComplete()
	{
		base.OnQuestComplete();
		HighlightStation( stationA, false );
		HighlightStation( stationB, false );
		if(stationC != string.Empty)
		{
			HighlightStation( stationC, false );
		}
	}
	
	private void OnEnteredStation(string stationName, bool leaving)
	{
		// A is served on the first visit or, once all other stops are done, on the return. Any
		// other visit to A only updates lastStation.
		if(stationName == stationA && (stationAEntered == false ||
		   (stationBEntered == true && (stationC == string.Empty || stationCEntered == true))))
		{
			if(stationAEntered == true) PassengerManager.JumpOut(stationA);
			else PassengerManager.JumpIn(stationA);
			stationAEntered = true;
			SetQuestMark( stationA, false );
			if(!leaving)
			{
				FirstVars.trainSpeed = 0f;
				FirstVars.trainOnStation = true;
			}
		}
		else if(stationName == stationB && stationAEntered == true && stationBEntered == false)
		{
			PassengerManager.JumpOut(stationB); 
			PassengerManager.JumpIn(stationB); 
			stationBEntered = true;
			FirstVars.trainSpeed = 0f;
			FirstVars.trainOnStation = true;
			SetQuestMark( stationB, false );
			// A gets its mark back for the final trip once the other stop is also done, or at once
			// when there is no C.
			if( stationCEntered || stationC == string.Empty )
			{
				SetQuestMark( stationA, true );
			}
		}
		else if(stationName == stationC && stationAEntered == true && stationCEntered == false)
		{
			PassengerManager.JumpOut(stationC); 
			PassengerManager.JumpIn(stationC); 
			stationCEntered = true;
			FirstVars.trainSpeed = 0f;
			FirstVars.trainOnStation = true;
			SetQuestMark( stationC, false );
			if(stationBEntered == true)
			{
				SetQuestMark( stationA, true );
			}
		}
		// Set even when no branch above matched, so passing another station after returning to A
		// makes lastStation differ from A.
		lastStation = stationName;
	}
	
	public override void OnEnteredStation(string stationName)
	{
		OnEnteredStation(stationName, false);
	}
	
	public override void OnLeftStation(string stationName)
	{
	    OnEnteredStation(stationName, true);
	}

	public override string GetSpecialName(string nameType)
	{
		switch(nameType)
		{
		case "%StationA": return stationA;
		case "%StationB": return stationB;
		case "%StationC": return stationC;
		case "%Passenger": return specialPassenger;
		default: return string.Empty;
		}
	}

	public override bool HasStation(string stationName)
	{
		return(stationName == stationA || stationName == stationB || stationName == stationC);
    }
    public override bool IsGeneric() {
        return generic;
    }
}
