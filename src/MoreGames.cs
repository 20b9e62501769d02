/*
 * XML shape of the more-games list: an AdMediation root whose Games element holds app entries.
 * Each entry has a package ID, an Apple ID, an icon URL, a title and a description.
 */
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("AdMediation")]
public class MoreGames {

	[XmlArray("Games")]
	[XmlArrayItem("app")]
	public MoreGamesApp[] Apps;
}

public class MoreGamesApp {
	[XmlElement("packetID")]
	public string PacketId{get;set;}

	[XmlElement("appleID")]
	public string AppleID{get;set;}

	[XmlElement("iconLink")]
	public string IconLink{get;set;}

	[XmlElement("titleText")]
	public string TitleText{get;set;}

	[XmlElement("descriptionText")]
	public string DescriptionText{get;set;}
}
