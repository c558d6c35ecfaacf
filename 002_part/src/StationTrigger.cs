/*
 * When the train's middle collider enters, tells the current quest and adds this station's flag to
 * the profile's connected cities. Effects play and one ScorePackage star is given only if the city
 * wasn't connected, it isn't Frankfurt, it wasn't the last saved station and this trigger hasn't
 * fired before. The star is skipped when the quest includes the station. Once the tutorial is
 * over, the station name, the train's position and its heading are saved as the last station.
 * Leaving tells the quest.
 */
using UnityEngine;

public class StationTrigger : MonoBehaviour 
{
	bool bTriggerAgain = false;
	
	public ParticleSystem[] effectObjects;
	
	void Start () 
	{	
		bTriggerAgain = true;
	}
	
	void Update ()
	{
	}

	void OnTriggerEnter (Collider other) 
	{
		//we enter a train station portal

		//got to the middle of the train
		if(other.gameObject.name == "TrainMiddleCollider")
		{			
			if(QuestManager.currentQuest != null)
				QuestManager.currentQuest.OnEnteredStation(name);

			//save station
			string citiesString =  PlayerPrefs.GetString(FirstVars.currentProfile + "ConnectedCities", "None");
			// The saved string is the flags enum's own ToString form, which Parse reads back, and
			// a missing key parses as None.
			ECitiesFlags flags = (ECitiesFlags)System.Enum.Parse(typeof(ECitiesFlags), citiesString);

			// The object's name must be an ECitiesFlags member name, or Parse throws.
			ECitiesFlags thisFlag = (ECitiesFlags)System.Enum.Parse(typeof(ECitiesFlags), name);

			// Entering Frankfurt on a new profile still records its flag but plays no effects.
			if((flags & thisFlag) == thisFlag || thisFlag == ECitiesFlags.Frankfurt)
				bTriggerAgain = false;

			flags = flags | thisFlag;
			PlayerPrefs.SetString(FirstVars.currentProfile + "ConnectedCities", flags.ToString());
			
			// Entering the station that was saved last again also skips effects.
			if(PlayerPrefs.GetString(FirstVars.currentProfile + "LastStation", string.Empty) == name)
				bTriggerAgain = false;
			
			if(bTriggerAgain)
			{
				bTriggerAgain = false;
			
				//spawn effects
				foreach(ParticleSystem effect in effectObjects)
				{
					if(effect)
					{
						Vector3 position = effect.gameObject.transform.position;
						position.x = transform.position.x;
						position.z = transform.position.z;
						effect.gameObject.transform.position = position;
						effect.Play();

						if(effect.GetComponent<AudioSource>())
							effect.GetComponent<AudioSource>().Play();
					}
				}
				
				//give only one points package star if this station is not included in the current quest
				if(QuestManager.currentQuest == null || !QuestManager.currentQuest.HasStation(name))
					Globals.AddStarExperience ("ScorePackage", 1);
			}

			Debug.Log("Entered Station " + name);

			//save last station
			GameObject mainTransform = other.gameObject.transform.parent.gameObject;
			if(mainTransform.gameObject.name != "Train")
				mainTransform = mainTransform.transform.parent.gameObject;

			if(mainTransform && FirstVars.tutorialOver)
			{
				PlayerPrefs.SetString(FirstVars.currentProfile + "LastStation", name);

				PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastStationX", mainTransform.transform.position.x);
				PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastStationZ", mainTransform.transform.position.z);
				PlayerPrefs.SetFloat(FirstVars.currentProfile + "LastStationEuler", mainTransform.transform.rotation.eulerAngles.y);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.name == "TrainMiddleCollider" && QuestManager.currentQuest != null)
		{
			QuestManager.currentQuest.OnLeftStation(name);
		}
	}
}
