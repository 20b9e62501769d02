/*
 * Runs whole matches in a separate host process driven by a script string, then checks its
 * standard output for log lines and `show` dumps. Each test builds a past-tutorial save with
 * `HostRun.Player`. It starts the script with `ToMatch` to reach a table and passes an opponents
 * list that fills the other seats with bots or remote players. `peer` commands inject messages as
 * if `Remote` had sent them, so remote turns, chat, readiness and quitting can all be driven from
 * the script.
 */
using System.IO;
using Xunit;

/// <summary>Matches through the host: tournaments against bots or remote players, as a user plays them.</summary>
public class MatchTests
{
    /// <summary>
    /// Sender id given to every `peer` command here, so injected messages arrive as coming from the
    /// remote seat.
    /// </summary>
    const string Remote = "100000000000000002";
    /// <summary>
    /// Script prefix that goes from the main menu through the play and deck menus into a match. Its
    /// waits give each scene change time to finish before the next click. `MenuTests` reuses it, so
    /// changing the menu flow affects both classes.
    /// </summary>
    internal const string ToMatch = "wait 3; click PlayButton; wait 2.5; click BasicDeckButton; wait 2.5; click PlayDeckButton; wait 6; ";
    /// <summary>The remote player says it is ready; the synchronized start comes 30 seconds after the deal.</summary>
    const string Ready = "peer " + Remote + " PlayerReady; wait 33; ";

    [Fact]
    public void TournamentSeatsThePlayersDealsAndStarts()
    {
        // With two bot opponents the output must show the free-for-all board, a second bot, the
        // deck label and who plays first.
        string bots = HostRun.Run(HostRun.Player(), ToMatch + "wait 2; show; show Board1VS1; show BoardFFA", "bot,bot");
        Assert.Contains("Table/BoardFFA", bots);
        Assert.Contains("\"Bot 2\"", bots);
        Assert.Contains("StartDeckLabel (0, 30, 0) \"Deck 1\"", bots);
        Assert.Contains("First turn is", bots);

        // Two remote seats but no injected `PlayerReady`. The final wait of 35 seconds passes the
        // 30-second synchronized start, so the run must reach the dealt cards, the synchronized
        // event and the end of the game.
        string remote = HostRun.Run(HostRun.Player(), ToMatch + "show; wait 35", "remote,remote");
        Assert.Contains("Nextpeer push: PlayerReady", remote);
        Assert.Contains("Defuse_4(Clone)", remote);
        Assert.Contains("synchronized event", remote);
        Assert.Contains("Avatar_1/Player_Name (0, 0, -78) \"You\"", remote);
        Assert.Contains("GAME ENDED SHOW ADS", remote);
    }

    [Fact]
    public void TurnDrawsFromTheDeckAndEndsByButtonOrTimerWithAttacksOwingMore()
    {
        // `CardsToDraw` is shown three times: before drawing, after clicking the deck, and after
        // the remote's `AttackPlayer:0` and `EndTurn`. The closing wait of 46 seconds lets the
        // turn timer end the next turn without a click.
        string output = HostRun.Run(HostRun.Player(), ToMatch + Ready + "show CardsToDraw; click Deck; wait 1; show CardsToDraw; click EndTurnLable; wait 2; "
            + "peer " + Remote + " AttackPlayer:0; peer " + Remote + " EndTurn; wait 3; show CardsToDraw; wait 46", "remote");
        Assert.Contains("First turn is 0", output);
        // Splitting on the show command puts each dump into `labels[1]`, `labels[2]` and
        // `labels[3]` in script order, while `labels[0]` holds everything before the first show.
        // The expected counts are 1, then 0 after the draw, then 2 after being attacked.
        string[] labels = output.Split("> show CardsToDraw");
        Assert.Contains("text \"1\"", labels[1]);
        Assert.Contains("text \"0\"", labels[2]);
        Assert.Contains("text \"2\"", labels[3]);
        Assert.Contains("Nextpeer push: DrawCard", output);
        // A split length of 3 means exactly two `EndTurn` pushes: one from the end-turn button and
        // one from the timer.
        Assert.Equal(3, output.Split("Nextpeer push: EndTurn").Length);
    }

    [Fact]
    public void TargetedCardIsDraggedToThePlayZoneAndPlayedOnTheTappedSeat()
    {
        // The store file marks deck 5 as owned. The run passes its own seed, and the drag starts
        // on the clone card and is released over the second player's plane.
        string save = HostRun.Player("", "deck_5_ID=1\n");
        string output = HostRun.Run(save, "tournament NPA456031669194663119; " + ToMatch + Ready
            + "over Clone_0(Clone); down; wait 0.5; mouse 640 600; show TargetArrow; over Player2/Plane; up; wait 3; click HistoryButton; show", "remote", seed: 5);
        // `isShown=True` comes from the `TargetArrow` dump taken while the card is still held.
        Assert.Contains("isShown=True", output);
        Assert.Contains("Nextpeer push: ClonePlayer:1,", output);
        Assert.Contains("History/HistoryEntry(Clone)/Avatar_Target/Player_Name (-98.75, 31.34, -22.76) \"Remote 1\"", output);
    }

    [Fact]
    public void BotsPlayTheirTurnsByThemselves()
    {
        string output = HostRun.Run(HostRun.Player(), ToMatch + "click Deck; wait 1; click EndTurnLable; wait 60; click ExitGameButton; click YesButton; wait 3.5; click YoureDead; wait 1", "bot,bot");
        Assert.Contains("Start AI turn", output);
        Assert.True(output.Split("AI TURN").Length >= 2);
        // `InRange(x, 0, end)` needs a bot score report to exist (index at least 0) and to come no
        // later than the final tournament report.
        int botScores = output.IndexOf("Nextpeer report: score ");
        Assert.InRange(botScores, 0, output.IndexOf("Nextpeer report: tournament over, score 0"));
    }

    [Fact]
    public void EndGivesTheCoinsReloadsThePlayMenuAndReportsTheTournament()
    {
        string save = HostRun.Player();
        // The remote quits before any `PlayerReady`, which should leave the local player as the
        // winner. The store starts empty, so the expected balance afterwards is 1.
        string output = HostRun.Run(save, ToMatch + "peer " + Remote + " PlayerQuit; wait 3; show YouWin; show CoinsWon; wait 3; click YouWin; wait 3; show PlayMenu", "remote");
        Assert.Contains("YouWin active True", output);
        Assert.Contains("text \"+1\"", output);
        Assert.Contains("Nextpeer report: tournament over, score 1", output);
        Assert.Contains("PlayMenu active True", output);
        Assert.Contains("coin_currency_ID=1", File.ReadAllText(Path.Combine(save, "store.txt")));
    }

    [Fact]
    public void SurrenderAndGoingToTheBackgroundLoseTheMatch()
    {
        string output = HostRun.Run(HostRun.Player(), ToMatch + Ready + "click ExitGameButton; show QuestionPopup(Clone)/Text; click YesButton; wait 1; show YoureDead", "remote");
        Assert.Contains("text \"Surrender?\"", output);
        Assert.Contains("Nextpeer push: PlayerQuit", output);
        Assert.Contains("YoureDead active True", output);

        // Pausing and resuming during a remote match should count as a loss, just like
        // surrendering.
        string paused = HostRun.Run(HostRun.Player(), ToMatch + Ready + "pause; resume; wait 1; show YoureDead", "remote");
        Assert.Contains("YoureDead active True", paused);
    }

    [Fact]
    public void ChatShowsThePhraseOnTheSendersSeat()
    {
        // The local player sends phrase 1 and then the remote sends `Chat:0,1`. Clicking the deck
        // while the chat is open should close it. Phrase 5 is then sent twice locally, 2.5 seconds
        // apart, and once by the remote.
        string output = HostRun.Run(HostRun.Player(), ToMatch + Ready + "click ChatHead; show ChatHead; click Phrase1; wait 0.5; show Balloon1(Clone)/Text; "
            + "peer " + Remote + " Chat:0,1; wait 0.5; show Balloon2(Clone)/Text; click ChatHead; click Deck; show ChatHead; "
            + "click ChatHead; click Phrase5; wait 2.5; click ChatHead; click Phrase5; wait 0.5; show Balloon1(Clone)/ChatImages; peer " + Remote + " Chat:5,1; wait 0.5; show Balloon2(Clone)/ChatImages", "remote");
        Assert.Contains("isOpen=True", output);
        Assert.Contains("Nextpeer push: Chat:1,0", output);
        Assert.Contains("text \"Nice!\"", output);
        Assert.Contains("text \"Hello!\"", output);
        // Only the dump after clicking the deck is checked, because the earlier `ChatHead` dump
        // shows the chat open.
        Assert.Contains("isOpen=False", output.Substring(output.LastIndexOf("> show ChatHead")));
        // Each split length of 3 means two matches, one for the local `Balloon1` dump and one for
        // the remote `Balloon2` dump.
        Assert.Equal(3, output.Split("ChatImages active True in hierarchy True").Length);
        Assert.Equal(3, output.Split("scale (2, 2, 1)").Length);
    }
}
