/*
 * Collectible star that reacts when an object named Sprinter_addons enters its trigger. It reports
 * its type to the current quest, to Globals experience and to the matching collector, then
 * optionally removes itself after a delay.
 */
using System;
using UnityEngine;

public class ItemTrigger : MonoBehaviour // ItemTrigger.cs
{	
	private bool destroyObject = false;
	public bool destroyOnTrigger = true;
	public float secondsToWait = 3.0f;
	private float secondsElapsed = -1.0f;
	
	//--------------------------------------------------------------------------------------------------
	void Start()
	{
		Globals.Initialize();
	}
	
	//--------------------------------------------------------------------------------------------------
	void Update()
	{
		// Once triggered, the collider is switched off each frame and the object is destroyed
		// secondsToWait seconds later; with destroyOnTrigger false it stays and can fire again.
		if(destroyObject == true)
		{
			GetComponent<Collider>().enabled = false;
			
			if(secondsElapsed >= 0.0f)
			{
				secondsElapsed += Time.deltaTime;
				if(secondsElapsed >= secondsToWait)
				{
					Destroy(this.gameObject);
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.name == "Sprinter_addons")
		{			
			// Instantiated copies carry a (Clone) suffix, so SpecialStar(Clone) is reduced to
			// SpecialStar before matching.
			String starTypeName = name.Replace("(Clone)",string.Empty);
			if(QuestManager.currentQuest != null)
			{
				QuestManager.currentQuest.OnEnteredItem(starTypeName);
			}
			Globals.AddStarExperience(starTypeName, 1);
			
			// Trigger-Aktion
			if(starTypeName == "SpecialStar")
			{
				SpecialStarCollector.CollectStar(this.transform.position);
			}
			else if(starTypeName == "QuestStar")
			{
				QuestStarCollector.CollectStar(this.transform.position);
			}
			else if(starTypeName == "RandomStar")
			{
				RandomStarCollector.CollectStar(this.transform.position);
			}
			
			destroyObject = destroyOnTrigger;
			secondsElapsed = 0.0f;
		}
	}

}
