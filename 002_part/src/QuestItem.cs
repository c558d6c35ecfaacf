/*
 * An x/z coordinate pair read from XML; XmlSerializer needs the parameterless constructor.
 */
using UnityEngine;
using System.Xml.Serialization;

public class QuestItem
{
	[XmlAttribute("X")] public float x;
	[XmlAttribute("Z")] public float z;

	public QuestItem(){}

	public QuestItem(float x, float z)
	{
		this.x = x;
		this.z = z;
	}
}
