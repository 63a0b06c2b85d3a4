/*
 * XML-serialisable map price data. Load reads a TextAsset from Resources and deserialises a
 * MapsCollection root. Its Maps element holds Map entries, each with a MapIndex attribute and
 * ItemIndex and Price elements.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class MapStats
{
	[XmlAttribute("MapIndex")]
	public string CSIndex;

	[XmlElement("ItemIndex")]
	public int ItemIndex;

	[XmlElement("Price")]
	public int Price;
}

[XmlRoot("MapsCollection")]
public class MapStatsContainer
{
	[XmlArray("Maps")]
	[XmlArrayItem("Map")]
	public List<MapStats> MapStatsList = new List<MapStats>();
	public static MapStatsContainer Load(string path)
	{
		TextAsset _xml = Resources.Load<TextAsset>(path);

		XmlSerializer serializer = new XmlSerializer(typeof(MapStatsContainer));

		StringReader reader = new StringReader(_xml.text);

		// The as cast yields null if the result is not a MapStatsContainer.
		MapStatsContainer stats = serializer.Deserialize(reader) as MapStatsContainer;

		reader.Close();

		return stats;
	}
}
