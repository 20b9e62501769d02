// Stand-ins for the device services that can't be had here: the iCloud key-value plug-in
// (JCloudData, a store persisted to a file in the save folder), Google Play Games (sign-in and
// saved games, printed), the internet reachability check (the web folder stands in for the net)
// and the on-screen log viewer (draws nothing).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class JCloudData
{
    static Dictionary<string, string> values;
    static string FilePath => Path.Combine(Settings.SaveFolder, "cloud.txt");
    static Dictionary<string, string> Values => values ?? (values = KeyValueFile.Read(FilePath));

    public static bool PollCloudDataAvailability() => true;
    public static int GetInt(string key, int fallback = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : fallback;
    public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
    public static bool Save() { KeyValueFile.Write(FilePath, Values); return true; }
}

public static class GPGSController
{
    public static void Init() => Debug.Log("GPGS: signed in");
    public static void SaveGameData() => Debug.Log("GPGS: game data saved");
}

public class InternetReachabilityVerifier
{
    public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }
    public static InternetReachabilityVerifier Instance { get; } = new InternetReachabilityVerifier();
    public Status status => Directory.Exists(Settings.WebFolder) ? Status.NetVerified : Status.Offline;
}

public class Reporter : MonoBehaviour
{
    public int draws;
    public void OnGUIDraw() => draws++;
}
