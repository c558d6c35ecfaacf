using UnityEngine;
using System.Xml.Serialization;

public class QuestObjectiveUseSpecialTile : QuestSecondaryObjective
{
	[XmlAttribute("Type")] public string type;
	[XmlAttribute("Number")] public int number;
	[XmlIgnore] private int currentCount;
	
	/// <summary>
	/// Counts every item of the matching type; reports true so no other secondary objective also
	/// counts it.
	/// </summary>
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
		// Rewarded once the count reaches Number; collecting more than required still counts.
		if(currentCount >= number) Quest.GiveReward(reward);
	}
}
