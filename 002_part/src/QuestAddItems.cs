/*
 * Holds settings read from XML: a type string, a DeleteOlder flag and a list of item coordinates.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class QuestAddItems
{
	[XmlAttribute("Type")] public string type;
	[XmlAttribute("DeleteOlder")] public bool deleteOlder;
	[XmlElement("Item")] public List<QuestItem> items = new List<QuestItem>();
}
