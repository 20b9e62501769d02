// Stands in for the ad SDKs (Unity Ads, Chartboost, AppLovin), whose servers can't be had: each
// keeps its cache, preload and show state and prints what it is asked to do.
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public class ShowOptions { public bool pause; }

    public static class Advertisement
    {
        /// <summary>
        /// Always true in this stub; Unity Ads reports support only on the platforms it runs on.
        /// </summary>
        public static bool isSupported => true;
        public static bool allowPrecache;
        public static int shown;
        public static void Initialize(string gameId, bool testMode) => Debug.Log("UnityAds: initialized " + gameId);
        public static void Show(string placement, ShowOptions options) { shown++; Debug.Log("UnityAds: show " + placement); }
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
        public static bool autoCache, cached;
        public static int shown;
        public static void setAutoCacheAds(bool value) => autoCache = value;
        public static void cacheInterstitial(CBLocation location) { cached = true; Debug.Log("Chartboost: cache interstitial"); }
        public static bool hasInterstitial(CBLocation location) => cached;
        public static void showInterstitial(CBLocation location)
        {
            shown++;
            cached = autoCache;
            Debug.Log("Chartboost: show interstitial");
        }
    }
}

/// <summary>AppLovin sends its events by SendMessage("onAppLovinEventReceived", ...) to the object it is given.</summary>
public static class AppLovin
{
    static string listener;
    public static bool initialized, preloaded;
    public static int shown;

    /// <summary>
    /// The key is ignored in this stub, where the AppLovin plug-in passes it to the SDK.
    /// </summary>
    public static void SetSdkKey(string key) { }
    public static void InitializeSdk() => initialized = true;
    public static void SetUnityAdListener(string objectName) => listener = objectName;

    static void Send(string ev)
    {
        GameObject target = listener == null ? null : GameObject.Find(listener);
        if (target != null) target.SendMessage("onAppLovinEventReceived", ev);
    }

    public static void PreloadInterstitial()
    {
        preloaded = true;
        Debug.Log("AppLovin: preload interstitial");
        Send("LOADEDINTER");
    }

    public static bool HasPreloadedInterstitial() => preloaded;

    public static void ShowInterstitial()
    {
        if (!preloaded) return;
        preloaded = false;
        shown++;
        Debug.Log("AppLovin: show interstitial");
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }
}
