/*
 * Reward data from XML: a score amount read from the ScorePackage attribute.
 */
using UnityEngine;
using System.Xml.Serialization;

public class QuestReward 
{
	[XmlAttribute("ScorePackage")] public float scorePackage;
}
