/*
 * Downloads the mediation XML once per process and caches it in gameAdsXML, then deserializes it
 * into AdMediation. It compares the server's version with Application.version to decide whether an
 * update is needed and whether it is forced. If loading may go on, it builds two weighted
 * ad-network rotations: one for interstitials and one for gift placements. ShowAdvert and
 * ShowGiftAdvert walk their list in order and skip a network that has used its share of the
 * current ten-show window. CallAdvert then shows the ad through the chosen SDK and counts the
 * show. All rotation state is static, so StartLoading needs Awake to have set instance first.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// AppLovin is told to send its events to an object named GameAds, and onAppLovinEventReceived
/// below is the handler for them.
/// </summary>
public class GameAds: MonoBehaviour {

	//PHONE CONSTANTS
	const string androidID= "YOUR_UNITY_ADS_ANDROID_GAME_ID";
	const string iOSID = "YOUR_UNITY_ADS_IOS_GAME_ID";
	const string androidZoneID= "YOUR_UNITY_ADS_ANDROID_ZONE_ID";
	const string iOSZoneID= "YOUR_UNITY_ADS_IOS_ZONE_ID";

	//APPNEXT CONSTANTS
	const string appNextAppIdAndroid= "YOUR_APPNEXT_ANDROID_APP_ID";
	const string appNextAppIdIOS= "YOUR_APPNEXT_IOS_APP_ID";
	const string appNextAndroidSPlacement= "YOUR_APPNEXT_ANDROID_PLACEMENT_ID";
	const string appNextIOSPlacement= "YOUR_APPNEXT_IOS_PLACEMENT_ID";

	const string appLovinSdkKey= "YOUR_APPLOVIN_SDK_KEY";

	public const string gameID= "air.com.TalteRen.ExplodingChickens";

	/// <summary>
	/// Set in Awake; while it is null, StartLoading does nothing.
	/// </summary>
	public static GameAds instance;
	/// <summary>
	/// Null until LoadAdMediation has deserialized the XML.
	/// </summary>
	public static AdMediation adsData;

	/// <summary>
	/// When true, ShowAdvert returns before touching any counter; gift ads ignore this flag.
	/// </summary>
	public static bool removedAds;

	/// <summary>
	/// Calls to ShowAdvert per real ad. With 3, calls one and two only count curAfterTimes down to
	/// 2 and 1, and call three reaches 0 and shows an ad.
	/// </summary>
	static int showAfterTimes= 0;
	static int curAfterTimes= 0;

	/// <summary>
	/// Shows in the current window of ten; the eleventh show starts a fresh window.
	/// </summary>
	static int adsShowed= 0;
	/// <summary>
	/// One-based position in advertList of the next network to try.
	/// </summary>
	static int advertToShow= 0;
	static List<AdvertData> advertList;

	/// <summary>
	/// Gift rotation, kept apart from the interstitial one and with its own counters.
	/// </summary>
	static List<AdvertData> giftList;
	static int adsGiftShowed= 0;
	static int advertGiftToShow= 0;

	public GameObject closeButton;

	/// <summary>
	/// Once this holds a response, later loads skip the request.
	/// </summary>
	public static string gameAdsXML= string.Empty;

	void Awake() {
		instance= this;
	}
		
	public static void StartLoading() {
		if(instance)
			instance.StartCoroutine(instance.LoadAdMediation());
	}

	/// <summary>
	/// Runs as a coroutine because it waits for the web request before it parses and sets anything
	/// up.
	/// </summary>
	IEnumerator LoadAdMediation() {
		if(gameAdsXML == string.Empty) {
			WWWForm data= new WWWForm();
			data.AddField("Cache-Control", "no-cache, no-store, must-revalidate");
			data.AddField("gameID", gameID);
			WWW www= new WWW("http://ads.example/mediations/services/getAdMediationXML_Unity.php",data);
			yield return www;
			// An error answer is not kept, so the next load asks again.
			if(string.IsNullOrEmpty(www.error)) {
				gameAdsXML= www.text;
			}
		}

		XmlSerializer serializer = new XmlSerializer(typeof(AdMediation));
		// Malformed XML makes Deserialize throw, which ends the coroutine before any list is
		// built.
		adsData = serializer.Deserialize(new StringReader(gameAdsXML)) as AdMediation;

		bool shouldUpdate= false;

		Debug.Log("FORCE UPDATE: "+adsData.appVersion.forceUpdate);
		Debug.Log("VERSION: "+adsData.appVersion.version);
		Debug.Log("VERSION GAME: "+Application.version);
		string[] appVersion= Application.version.Split('.');
		string[] appAddVersion= adsData.appVersion.version.Split('.');
		
		// Compares the parts one by one over the length of the game's version; a missing or
		// non-numeric part counts as 0, and the first part that differs decides. With game 1.2.3
		// and server 1.3.0, index 1 sets shouldUpdate; with game 2.0.0 and server 1.5.0, index 0
		// ends the loop.
		for(int a=0; a<appVersion.Length; a++) {
			Debug.Log(VersionPart(appVersion, a)+" versus "+VersionPart(appAddVersion, a));
			if(VersionPart(appAddVersion, a) > VersionPart(appVersion, a)) {
				shouldUpdate= true;
				break;
			} else if(VersionPart(appAddVersion, a) < VersionPart(appVersion, a)) {
				break;
			}
		}

		// Packs three parts as hundreds, tens and units, so 1.2.3 gives 123. A server version more
		// than one step ahead (1.2.5 gives 125 - 123 = 2) forces the update whatever the server's
		// flag says.
		int appTotalVersion= VersionPart(appVersion, 0)*100 + VersionPart(appVersion, 1)*10 + VersionPart(appVersion, 2);
		int appAddTotalVersion= VersionPart(appAddVersion, 0)*100 + VersionPart(appAddVersion, 1)*10 + VersionPart(appAddVersion, 2);

		if(appAddTotalVersion-appTotalVersion > 1) {
			adsData.appVersion.forceUpdate= "true";
		}
			
		// NotifyForUpdate runs for any newer version; the close button appears only when
		// forceUpdate is exactly "false".
		if(shouldUpdate) {
			Debug.Log("FORCING UPDATE");
			GameController.instance.NotifyForUpdate();
			if(adsData.appVersion.forceUpdate == "false") {
				if(closeButton != null) {
					instance.closeButton.SetActive(true);
				}
			}
		}

		// Ads are set up when the update is optional, or when it is forced but no newer version
		// exists. A forceUpdate value other than the exact strings "true" and "false" skips setup
		// entirely.
		if(adsData.appVersion.forceUpdate == "false" ||
			(adsData.appVersion.forceUpdate == "true" && !shouldUpdate)) {

			// With an optional update pending, the lists are still built, but
			// ContinueLoadingAssets is not called here.
			if(!shouldUpdate) {
				GameController.instance.ContinueLoadingAssets();
			}

			advertGiftToShow= advertToShow= adsData.adProperties.advertToShow;

			// Only the first load takes showAfterTimes, so a reload keeps the current countdown.
			if(showAfterTimes== 0) {
				showAfterTimes= curAfterTimes= adsData.adProperties.showAfterTimes;
			}

			// Rebuilt on every load in this fixed order, which is also the rotation order; only
			// networks with a positive percent join.
			advertList = new List<AdvertData>();

			if(adsData.summeryScreen.adSystem.revmob.percent > 0) {
				AdvertData revmob= new AdvertData();
				revmob.advertNetworkName= "revmob";
				revmob.advertPercent= adsData.summeryScreen.adSystem.revmob.percent;
				revmob.advertShowedTimes= 0;
				advertList.Add(revmob);
			}

			if(adsData.summeryScreen.adSystem.chartboost.percent > 0) {
				AdvertData chartboost= new AdvertData();
				chartboost.advertNetworkName= "chartboost";
				chartboost.advertPercent= adsData.summeryScreen.adSystem.chartboost.percent;
				chartboost.advertShowedTimes= 0;
				advertList.Add(chartboost);
				// Chartboost caching starts only when Chartboost is in the list, so
				// hasInterstitial can be true by the time CallAdvert runs.
				ChartboostSDK.Chartboost.setAutoCacheAds(true);
				ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
			}

			if(adsData.summeryScreen.adSystem.appSponsor.percent > 0) {
				AdvertData appSponsor= new AdvertData();
				appSponsor.advertNetworkName= "appSponsor";
				appSponsor.advertPercent= adsData.summeryScreen.adSystem.appSponsor.percent;
				appSponsor.advertShowedTimes= 0;
				advertList.Add(appSponsor);
			}

			if(adsData.summeryScreen.adSystem.jellyNetwork.percent > 0) {
				AdvertData jellyNetwork= new AdvertData();
				jellyNetwork.advertNetworkName= "jellyNetwork";
				jellyNetwork.advertPercent= adsData.summeryScreen.adSystem.jellyNetwork.percent;
				jellyNetwork.advertShowedTimes= 0;
				advertList.Add(jellyNetwork);
			}

			if(adsData.summeryScreen.adSystem.appLovin.percent > 0) {
				AdvertData appLovin= new AdvertData();
				appLovin.advertNetworkName= "appLovin";
				appLovin.advertPercent= adsData.summeryScreen.adSystem.appLovin.percent;
				appLovin.advertShowedTimes= 0;
				advertList.Add(appLovin);
				// Initializes AppLovin and preloads the first interstitial; later preloads come
				// from onAppLovinEventReceived.
				AppLovin.SetSdkKey(appLovinSdkKey);
				AppLovin.InitializeSdk();
				AppLovin.SetUnityAdListener("GameAds");
				AppLovin.PreloadInterstitial();
			}

			if(adsData.summeryScreen.adSystem.admob.percent > 0) {
				AdvertData admob= new AdvertData();
				admob.advertNetworkName= "admob";
				admob.advertPercent= adsData.summeryScreen.adSystem.admob.percent;
				admob.advertShowedTimes= 0;
				advertList.Add(admob);
			}


			if(adsData.summeryScreen.adSystem.appnext.percent > 0) {
				AdvertData appnext= new AdvertData();
				appnext.advertNetworkName= "appnext";
				appnext.advertPercent= adsData.summeryScreen.adSystem.appnext.percent;
				appnext.advertShowedTimes= 0;
				advertList.Add(appnext);
			}
				
			if(adsData.summeryScreen.adSystem.unityads.percent > 0) {
				AdvertData unityads= new AdvertData();
				unityads.advertNetworkName= "unityads";
				unityads.advertPercent= adsData.summeryScreen.adSystem.unityads.percent;
				unityads.advertShowedTimes= 0;
				advertList.Add(unityads);
				// Unity Ads is initialized with the platform's game ID and test mode off, and only on
				// supported platforms.
				if (Advertisement.isSupported) {
					Advertisement.allowPrecache= true;
#if UNITY_IOS
					Advertisement.Initialize (iOSID, false);
#else
					Advertisement.Initialize (androidID, false);
#endif
				} else {
					Debug.Log ("Platform not supported");
				}
			}

			// Built the same way from giftZone percentages.
			giftList = new List<AdvertData>();

			if(adsData.giftZone.adSystem.revmob.percent > 0) {
				AdvertData revmob= new AdvertData();
				revmob.advertNetworkName= "revmob";
				revmob.advertPercent= adsData.giftZone.adSystem.revmob.percent;
				revmob.advertShowedTimes= 0;
				giftList.Add(revmob);
			}

			if(adsData.giftZone.adSystem.chartboost.percent > 0) {
				AdvertData chartboost= new AdvertData();
				chartboost.advertNetworkName= "chartboost";
				chartboost.advertPercent= adsData.giftZone.adSystem.chartboost.percent;
				chartboost.advertShowedTimes= 0;
				giftList.Add(chartboost);
				// SDK setup is repeated here only when the interstitial list skipped that network,
				// so each SDK is initialized once per load; the AppLovin and Unity Ads branches
				// below follow the same rule.
				if(adsData.summeryScreen.adSystem.chartboost.percent == 0) {
					ChartboostSDK.Chartboost.setAutoCacheAds(true);
					ChartboostSDK.Chartboost.cacheInterstitial (ChartboostSDK.CBLocation.Default);
				}
			}

			if(adsData.giftZone.adSystem.appSponsor.percent > 0) {
				AdvertData appSponsor= new AdvertData();
				appSponsor.advertNetworkName= "appSponsor";
				appSponsor.advertPercent= adsData.giftZone.adSystem.appSponsor.percent;
				appSponsor.advertShowedTimes= 0;
				giftList.Add(appSponsor);
			}

			if(adsData.giftZone.adSystem.jellyNetwork.percent > 0) {
				AdvertData jellyNetwork= new AdvertData();
				jellyNetwork.advertNetworkName= "jellyNetwork";
				jellyNetwork.advertPercent= adsData.giftZone.adSystem.jellyNetwork.percent;
				jellyNetwork.advertShowedTimes= 0;
				giftList.Add(jellyNetwork);
			}

			if(adsData.giftZone.adSystem.appLovin.percent > 0) {
				AdvertData appLovin= new AdvertData();
				appLovin.advertNetworkName= "appLovin";
				appLovin.advertPercent= adsData.giftZone.adSystem.appLovin.percent;
				appLovin.advertShowedTimes= 0;
				giftList.Add(appLovin);
				if(adsData.summeryScreen.adSystem.appLovin.percent == 0) {
					AppLovin.SetSdkKey(appLovinSdkKey);
					AppLovin.InitializeSdk();
					AppLovin.SetUnityAdListener("GameAds");
					AppLovin.PreloadInterstitial();
				}
			}

			if(adsData.giftZone.adSystem.admob.percent > 0) {
				AdvertData admob= new AdvertData();
				admob.advertNetworkName= "admob";
				admob.advertPercent= adsData.giftZone.adSystem.admob.percent;
				admob.advertShowedTimes= 0;
				giftList.Add(admob);
			}

			if(adsData.giftZone.adSystem.appnext.percent > 0) {
				AdvertData appnext= new AdvertData();
				appnext.advertNetworkName= "appnext";
				appnext.advertPercent= adsData.giftZone.adSystem.appnext.percent;
				appnext.advertShowedTimes= 0;
				giftList.Add(appnext);
			}
				
			if(adsData.giftZone.adSystem.unityads.percent > 0) {
				Debug.Log("ADDING UNITY ADS TO GIFT");
				AdvertData unityads= new AdvertData();
				unityads.advertNetworkName= "unityads";
				unityads.advertPercent= adsData.giftZone.adSystem.unityads.percent;
				unityads.advertShowedTimes= 0;
				giftList.Add(unityads);
				if(adsData.summeryScreen.adSystem.unityads.percent == 0) {
					if (Advertisement.isSupported) {
						Advertisement.allowPrecache= true;
#if UNITY_IOS
						Advertisement.Initialize (iOSID, false);
#else
						Advertisement.Initialize (androidID, false);
#endif
					} else {
						Debug.Log ("Platform not supported");
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 for a null array, an index out of range or a non-numeric part, so "1.2" compares
	/// like 1.2.0.
	/// </summary>
	private static int VersionPart(string[] parts, int index) {
		int value;
		if(parts != null && index >= 0 && index < parts.Length && int.TryParse(parts[index], out value)) {
			return value;
		}
		return 0;
	}

	/// <summary>
	/// Interstitial entry point; it shows an ad only on every showAfterTimes-th call.
	/// </summary>
	public static void ShowAdvert() {
		if(removedAds) {
			return;
		}
		curAfterTimes--;
		if( curAfterTimes <= 0 ) {
			curAfterTimes= showAfterTimes;
		} else {
			return;
		}
		Debug.Log("SHOW ADVERT");
		// After ten shows, every network's count resets and the rotation restarts at the first
		// network.
		adsShowed++;
		if(adsShowed > 10) {
			adsShowed= 1;
			for(int a=0; a<advertList.Count; a++) {
				advertList[a].advertShowedTimes= 0;
			}
			advertToShow= 1;
		}
		
		// A network may show while its shows so far, as a share of ten, are below its percent.
		// With percent 30 it passes at 0, 1 and 2 earlier shows (0, 10 and 20 are below 30) and is
		// skipped at 3.
		if(advertList[advertToShow-1].advertShowedTimes*100/10 < advertList[advertToShow-1].advertPercent) {
			CallAdvert(advertList[advertToShow-1].advertNetworkName);
			advertToShow++;
			if(advertToShow > advertList.Count) {
				advertToShow= 1;
			}
		} else {
			// A network whose share is used up is passed over, and the next position is tried by
			// calling ShowAdvert again, its countdown set to run out at once.
			advertToShow++;
			if(advertToShow > advertList.Count) {
				advertToShow= 1;
			}
			curAfterTimes= 1;
			ShowAdvert();
		}
	}

	/// <summary>
	/// Same rotation as ShowAdvert, but with no removedAds check and no countdown, so every call
	/// tries a network.
	/// </summary>
	public static void ShowGiftAdvert() {
		Debug.Log("SHOW GIFT ADVERT");
		adsGiftShowed++;
		if(adsGiftShowed > 10) {
			adsGiftShowed= 1;
			for(int a=0; a<giftList.Count; a++) {
				giftList[a].advertShowedTimes= 0;
			}
			advertGiftToShow= 1;
		}
		
		if(giftList[advertGiftToShow-1].advertShowedTimes*100/10 < giftList[advertGiftToShow-1].advertPercent) {
			CallAdvert(giftList[advertGiftToShow-1].advertNetworkName, true);
			advertGiftToShow++;
			if(advertGiftToShow > giftList.Count) {
				advertGiftToShow= 1;
			}
		} else {
			advertGiftToShow++;
			if(advertGiftToShow > giftList.Count) {
				advertGiftToShow= 1;
			}
			ShowGiftAdvert();
		}
	}
	
	/// <summary>
	/// Counts one show on every entry named adName, even when the SDK had nothing ready or the
	/// network has no display code here, so the rotation still moves through its shares.
	/// </summary>
	static void CallAdvert(string adName, bool giftZone= false) {
		List<AdvertData> targListed= giftZone? giftList: advertList;
		Debug.Log("CALL ADVERT");

		for(int a=0; a<targListed.Count; a++) {
			if(targListed[a].advertNetworkName == adName) {
				switch(adName) {
				case "chartboost":
					
					// When nothing is cached, no ad appears, but the show is still counted below.
					if(ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default)) {
						ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
					}
					Debug.Log("CHARTBOOST");
					break;
				case "appLovin":
					if( AppLovin.HasPreloadedInterstitial() ) {
						AppLovin.ShowInterstitial();
					}
					Debug.Log("APPLOVIN");
					break;
				case "appnext":
				break;
				case "admob":
					Debug.Log("ADMOB");
					break;
				case "unityads":
					{
#if UNITY_IOS
						string placement = iOSZoneID;
#else
						string placement = androidZoneID;
#endif
						Advertisement.Show(placement, new ShowOptions { pause = true });
					}
					Debug.Log("UNITYADS");
					break;
				}
				targListed[a].advertShowedTimes++;
			}
		}
	}

	/// <summary>
	/// Only the hidden-interstitial event acts: it preloads the next interstitial so
	/// HasPreloadedInterstitial can be true at the next CallAdvert.
	/// </summary>
	public void onAppLovinEventReceived(string ev) {
		if(ev.Contains("DISPLAYEDINTER")) {
			
		} else if(ev.Contains("HIDDENINTER")) {
			AppLovin.PreloadInterstitial();
		} else if(ev.Contains("LOADEDINTER")) {  
			//now you can call AppLovin.ShowAd();
		} else if(ev.Equals("LOADINTERFAILED")) {
			
		}
	}
}
