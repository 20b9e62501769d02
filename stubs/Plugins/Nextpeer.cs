// Stands in for the Nextpeer tournament SDK and its server, which can't be reached: the dashboard
// starts a whitelisted tournament at once with the local player and the opponents that the
// GAME_OPPONENTS setting names (bots or remote players); what the game pushes is printed, what a
// remote player sends comes from the host, a synchronized event fires when its timeout passes,
// and reports are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class NPTournamentPlayer
{
    public string PlayerId, PlayerName, PlayerImageUrl;
    public bool PlayerIsBot;
}

public class NPTournamentStartDataContainer
{
    public string TournamentUuid;
    public NPTournamentPlayer CurrentPlayer;
    public NPTournamentPlayer[] Opponents;
}

public class NPTournamentCustomMessageContainer
{
    public string PlayerId;
    public byte[] Message;
}

public static class Nextpeer
{
    public const string LocalPlayerId = "100000000000000001";
    static readonly List<string> whitelist = new List<string>();
    static readonly List<string> registered = new List<string>();
    public static readonly List<string> pushed = new List<string>();
    public static NPTournamentStartDataContainer current;
    /// <summary>The tournament the dashboard starts next, where the host names one.</summary>
    public static string nextTournament;

    public static event Action<NPTournamentStartDataContainer> DidTournamentStart = delegate { };
    public static event Action<NPTournamentCustomMessageContainer> DidReceiveTournamentCustomMessage = delegate { };
    public static event Action<string> DidReceiveSynchronizedEvent = delegate { };

    /// <summary>A player who leaves for the background leaves the tournament.</summary>
    static Nextpeer() => Engine.ApplicationPause += paused =>
    {
        if (!paused || current == null) return;
        current = null;
        Debug.Log("Nextpeer: tournament left in the background");
    };

    public static void ClearTournamentWhitelist() => whitelist.Clear();
    public static void AddWhitelistTournament(string id) { if (!whitelist.Contains(id)) whitelist.Add(id); }
    public static bool IsCurrentlyInTournament() => current != null;

    public static void LaunchDashboard()
    {
        Debug.Log("Nextpeer: dashboard");
        string id = whitelist.Contains(nextTournament) ? nextTournament : whitelist.FirstOrDefault();
        nextTournament = null;
        if (id == null) return;
        string[] kinds = Settings.Opponents.Take(3).DefaultIfEmpty("bot").ToArray();
        current = new NPTournamentStartDataContainer
        {
            TournamentUuid = id,
            CurrentPlayer = new NPTournamentPlayer { PlayerId = LocalPlayerId, PlayerName = "You", PlayerImageUrl = "" },
            Opponents = kinds.Select((k, i) => new NPTournamentPlayer
            {
                PlayerId = (LocalPlayerId.Substring(0, 17) + (i + 2)),
                PlayerName = (k == "remote" ? "Remote " : "Bot ") + (i + 1),
                PlayerImageUrl = "",
                PlayerIsBot = k != "remote",
            }).ToArray(),
        };
        Debug.Log("Nextpeer: tournament " + id + " starts against " + string.Join(", ", current.Opponents.Select(o => o.PlayerName + " (" + o.PlayerId + ")")));
        registered.Clear();
        DidTournamentStart(current);
    }

    public static void PushDataToOtherPlayers(byte[] data)
    {
        string text = Encoding.UTF8.GetString(data);
        pushed.Add(text);
        Debug.Log("Nextpeer push: " + text);
    }

    /// <summary>A remote player of the tournament sends data (the host's peer command).</summary>
    public static void ReceiveFrom(string playerId, string text) =>
        DidReceiveTournamentCustomMessage(new NPTournamentCustomMessageContainer { PlayerId = playerId, Message = Encoding.UTF8.GetBytes(text) });

    public static void RegisterToSynchronizedEvent(string eventName, TimeSpan timeout)
    {
        if (registered.Contains(eventName)) return;
        registered.Add(eventName);
        NPTournamentStartDataContainer tournament = current;
        Engine.After((float)timeout.TotalSeconds, () =>
        {
            if (current != tournament || tournament == null) return;
            Debug.Log("Nextpeer: synchronized event " + eventName);
            DidReceiveSynchronizedEvent(eventName);
        });
    }

    public static void ReportScoreForPlayer(string playerId, uint score) => Report("score " + score + " for " + playerId);
    public static void ReportControlledTournamentOverWithScore(uint score) { Report("tournament over, score " + score); current = null; }
    public static void ReportForfeitForCurrentTournament() { Report("forfeit"); current = null; }

    static void Report(string text) => Debug.Log("Nextpeer report: " + text);
}
