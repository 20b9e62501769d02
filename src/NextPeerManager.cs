using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Joins the tournament SDK to the game: a tournament's start seats its players and starts the
/// match, other players' data goes to GameController.RecieveCommand, and the synchronized start
/// event starts the first turn. Kept on the boot object, so it lives across scene loads.
/// </summary>
public class NextPeerManager : MonoBehaviour
{
	public static string tournamentType = "1VS1";
	public static int deckType = 0;
	public static int scoreWin = 0;
	public static List<string> botIds = new List<string>();
	public static List<int> botScores = new List<int>();

	/// <summary>
	/// Two tournaments a deck, in the order GameController.RefreshActiveTournaments whitelists them.
	/// </summary>
	public static readonly string[] deckTournaments = {
		"NPA456031669194662933", "NPA456031669194663029",
		"NPA456031669194663035", "NPA456031669194663040",
		"NPA456031669194663053", "NPA456031669194663067",
		"NPA456031669194663072", "NPA456031669194663088",
		"NPA456031669194663119", "NPA456031669194663128",
	};

	void Awake()
	{
		Nextpeer.DidTournamentStart += OnTournamentStart;
		Nextpeer.DidReceiveTournamentCustomMessage += OnCustomMessage;
		Nextpeer.DidReceiveSynchronizedEvent += OnSynchronizedEvent;
	}

	void OnTournamentStart(NPTournamentStartDataContainer data)
	{
		deckType = System.Array.IndexOf(deckTournaments, data.TournamentUuid) / 2;
		if (deckType < 0)
			deckType = 0;

		List<NPTournamentPlayer> seats = new List<NPTournamentPlayer>();
		seats.Add(data.CurrentPlayer);
		seats.AddRange(data.Opponents);
		seats.Sort((a, b) => a.PlayerId.CompareTo(b.PlayerId));

		tournamentType = seats.Count == 2 ? "1VS1" : "FFA";
		GameController.isBotGame = false;
		List<PlayerData> players = new List<PlayerData>();
		for (int i = 0; i < seats.Count; i++)
		{
			if (seats[i] == data.CurrentPlayer)
				GameController.instance.playerId = i;
			if (seats[i].PlayerIsBot)
				GameController.isBotGame = true;
			players.Add(new PlayerData(i, seats[i].PlayerId, seats[i].PlayerName, seats[i].PlayerImageUrl, seats[i].PlayerIsBot));
		}

		GameController.instance.InitPlayers(players);
		GameController.instance.StartGame();
	}

	void OnCustomMessage(NPTournamentCustomMessageContainer message)
	{
		GameController.RecieveCommand(System.Text.Encoding.UTF8.GetString(message.Message), message.PlayerId);
	}

	void OnSynchronizedEvent(string eventName)
	{
		if (eventName == GameController.START_GAME_SYNC_EVENT_NAME)
			GameController.instance.StartFirstTurn();
	}

	public static void FixBotsScore()
	{
		for (int i = 0; i < botIds.Count; i++)
		{
			Nextpeer.ReportScoreForPlayer(botIds[i], (uint)botScores[i]);
		}
	}
}
