/*
 * Describes the shape of an ad-mediation XML document so that XmlSerializer can map it onto
 * objects. The root AdMediation holds two placements, SummeryScreen and GiftZone, each with an
 * AdSystem that lists one NetworkInfo per ad network. Alongside them sit the shared AdProperties
 * and AppVersion data. Every XmlElement name must match its XML tag exactly, including case. An
 * element missing from the document leaves its reference field null and its number at 0.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("AdMediation")]
public class AdMediation
{
    [XmlElement("SummeryScreen")]
    public SummeryScreen summeryScreen;
    [XmlElement("GiftZone")]
    public GiftZone giftZone;
    [XmlElement("AdProperties")]
    public AdProperties adProperties;
    [XmlElement("AppVersion")]
    public AppVersion appVersion;
}

public class SummeryScreen
{
    [XmlElement("AdSystem")]
    public AdSystem adSystem;
}

public class GiftZone
{
    [XmlElement("AdSystem")]
    public AdSystem adSystem;
}



public class AdSystem
{
    [XmlElement("revmob")]
    public NetworkInfo revmob;
    [XmlElement("unityAds")]
    public NetworkInfo unityads;
    [XmlElement("admob")]
    public NetworkInfo admob;
    [XmlElement("appNext")]
    public NetworkInfo appnext;
    [XmlElement("chartboost")]
    public NetworkInfo chartboost;
    [XmlElement("appSponsor")]
    public NetworkInfo appSponsor;
    [XmlElement("jellyNetwork")]
    public NetworkInfo jellyNetwork;
    [XmlElement("appLovin")]
    public NetworkInfo appLovin;
}

public class NetworkInfo
{
    /// <summary>
    /// A network's number comes from a child element named integer, not from an element named
    /// percent.
    /// </summary>
    [XmlElement("integer")]
    public int percent { get; set; }
}

public class AdProperties
{
    [XmlElement("showAfterTimes")]
    public int showAfterTimes { get; set; }
     [XmlElement("revmob")]
    public StringVal revmob;
    [XmlElement("GiftAd")]
    public StringVal giftAd;
    [XmlElement("advertToShow")]
    public int advertToShow { get; set; }


}

public class AppVersion
{
    [XmlElement("AppAppleID")]
    public int appleAppId { get; set; }
   [XmlElement("forceUpdate")]
   public string forceUpdate { get; set; }
   [XmlElement("number")]
   public string version { get; set; }

}

public class StringVal
{
 [XmlElement("stringVal")]
   public string val{ get; set; }  
}
