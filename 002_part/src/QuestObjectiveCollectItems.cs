/*
 * Secondary objective that counts entered items of one type. Its reward is paid at quest
 * completion only if the count reached Number.
 */
using UnityEngine;
using System.Xml.Serialization;

public class QuestObjectiveCollectItems : QuestSecondaryObjective
{
	[XmlAttribute("Type")] public string type;
	[XmlAttribute("Number")] public int number;
	[XmlIgnore] private int currentCount;
	
	public override bool OnEnteredItem(string itemType)
	{
		if(itemType != type) return false;
		currentCount++;
		return true;
	}

	public string NextTarget()
	{
		return null;
	}

    public override void OnQuestComplete()
	{
		if(currentCount >= number) Quest.GiveReward(reward);
	}
}
