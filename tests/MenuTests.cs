/*
 * Drives the start-up and the menus in a host process. Each test feeds a save folder and a script
 * to `HostRun.Run`, then reads back either the `show` dumps in standard output or the files the
 * host writes into the save folder (`playerprefs.txt`, `store.txt`, `cloud.txt`). Some tests run
 * twice on the same folder to check what carries over to the next start. Others point the host at
 * a missing or edited web folder to change what the network checks find. `Text` pulls a displayed
 * string out of a dump so it can be compared exactly.
 */
using System.IO;
using Xunit;

/// <summary>The start and the menus, driven through the host as a user does.</summary>
public class MenuTests
{
    /// <summary>
    /// Finds the last dump of the given path, then returns the text between the first `text "`
    /// after it and the next quote. For example, `.../Coins_Num active True ... text "20"` gives
    /// `20`. Using the last dump means that when a path is shown twice, the later state wins. The
    /// leading slash requires the path to follow a parent segment.
    /// </summary>
    static string Text(string output, string path)
    {
        int at = output.LastIndexOf("/" + path + " active");
        Assert.True(at >= 0, "no " + path + " in the output");
        int text = output.IndexOf("text \"", at) + 6;
        return output.Substring(text, output.IndexOf('"', text) - text);
    }

    [Fact]
    public void StartSendsANewPlayerToTheTutorialAndAFinishedOneToTheMainMenu()
    {
        // `Save()` with no files has no tutorial stage, so the host should route this player to
        // the tutorial.
        string fresh = HostRun.Run(HostRun.Save(), "wait 0.5; show iCloudSyncText; wait 2.5; show TutorialMenu");
        Assert.Equal("Syncing your iCloud data...", Text(fresh, "iCloudSyncText"));
        Assert.Contains("TutorialMenu active True", fresh);

        // Stage 3 should land on the main menu with 20 coins and leave stage 4 in the cloud file.
        // A third run on the same folder then checks that the more-games buttons appear.
        string stage3 = HostRun.Save(("cloud.txt", "tutorialStage=3\n"));
        string output = HostRun.Run(stage3, "wait 2; show MainMenuPlate; show Coins_Num");
        Assert.Contains("MainMenuPlate active True", output);
        Assert.Equal("20", Text(output, "Coins_Num"));
        Assert.Contains("tutorialStage=4", HostRun.Cloud(stage3));
        Assert.Contains("MoreGameButton(Clone)/GameTitle", HostRun.Run(stage3, "wait 2; show"));
    }

    [Fact]
    public void WithoutTheNetATapRetriesAndAPendingUpdateOpensTheStorePage()
    {
        // A web folder that does not exist stands for no connection. `Text` reads the later dump,
        // taken after tapping, so it expects the retrying message rather than the no-internet one,
        // which only needs to appear somewhere.
        string offline = HostRun.Run(HostRun.Player(), "wait 6; show iCloudSyncText; click NetConnectionScreen; show iCloudSyncText", web: "/nonexistent");
        Assert.Contains("No internet connection. Tap to retry.", offline);
        Assert.Equal("Checking for internet connection...", Text(offline, "iCloudSyncText"));

        // `Web` copies the stub pages with version 1.0.1 put in place of 1.0.0. The host should
        // treat this as a newer release and open the store page for `GameAds.gameID` when tapped.
        string web = HostRun.Web("<number>1.0.1</number>");
        string update = HostRun.Run(HostRun.Player(), "wait 2; show iCloudSyncText; click NetConnectionScreen", web: web);
        Assert.Equal("New version available. Tap to update.", Text(update, "iCloudSyncText"));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + GameAds.gameID, update);
    }

    [Fact]
    public void MainMenuLeadsToItsScreensAndOptionsToggleTheSoundForTheNextStart()
    {
        string save = HostRun.Player();
        // Escape on the main menu should quit. The toggles are clicked once each, and the first
        // assertion reads the sound flag from `playerprefs.txt`.
        string output = HostRun.Run(save, "wait 3; click PlayButton; wait 2.5; show DeckMenu; click DeckMenuBackButton; wait 2; "
            + "click OptionsButton; wait 0.5; show OptionsMenu; click SoundToggle; click MusicToggle; click OptionsClose; wait 1; show OptionsMenu; key Escape");
        Assert.Contains("DeckMenu active True", output);
        Assert.Contains("OptionsMenu active True", output);
        Assert.Contains("shown=True", output);
        Assert.Contains("OptionsMenu active False", output);
        Assert.Contains("Application.Quit", output);
        Assert.Contains("soundToggle=1", File.ReadAllText(Path.Combine(save, "playerprefs.txt")));

        // Same save folder as the first run, so the off states of both toggles must come from the
        // saved preferences. The match is surrendered and closed so that the sound manager is
        // dumped back on the menus.
        string again = HostRun.Run(save, "wait 1; click OptionsButton; show SoundOff; show MusicOff; click OptionsClose; " + MatchTests.ToMatch
            + "wait 2; click ExitGameButton; click YesButton; wait 3.5; click YoureDead; wait 3; show SoundManager");
        Assert.Contains("SoundOff active True", again);
        Assert.Contains("MusicOff active True", again);
        // Only the last dump counts; the manager must not be playing there.
        Assert.Contains("playing False", again.Substring(again.LastIndexOf("> show SoundManager")));
        Assert.Contains("musicToggle=1", File.ReadAllText(Path.Combine(save, "playerprefs.txt")));
    }

    [Fact]
    public void MoreGamesListFillsTheScreenScrollsAndOpensAGame()
    {
        // The list is dragged up and then down before the container's position is read. It also
        // clicks a game button and closes the screen.
        string output = HostRun.Run(HostRun.Player(), "wait 3; show MoreButtonHighlight; click MoreButton; wait 1; show ButtonContainer; "
            + "over MoreGameButton(Clone); down; mouse 640 100; mouse 640 700; up; wait 1; show ButtonContainer; click MoreGameButton(Clone); click MoreGamesClose; show MoreGamesScreen");
        Assert.Contains("MoreButtonHighlight active True", output);
        Assert.Contains("upperLimit=-1.900", output);
        Assert.Contains("ButtonContainer active True in hierarchy True at (0, 58.1, 0)", output);
        Assert.True(output.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.puzzle"), output);
        Assert.Contains("MoreGamesScreen active False", output);

        string web = HostRun.Web("<number>1.0.0</number>");
        string list = Path.Combine(web, "mediations", "MoreGames", "getMoreGamesUnityAndroidXML.php");
        string xml = File.ReadAllText(list);
        // Finds the first `<app>` entry after the one naming Mini Golf. The next line cuts from
        // there up to the closing `</Games>`, keeping only the entries up to Mini Golf.
        int fourth = xml.IndexOf("    <app>", xml.IndexOf("Mini Golf"));
        File.WriteAllText(list, xml.Remove(fourth, xml.IndexOf("  </Games>") - fourth));
        string three = HostRun.Run(HostRun.Player(), "wait 3; click MoreButton; wait 1; show ButtonContainer; wait 0.02; show ButtonContainer", web: web);
        // A split length of 3 means both dumps, 0.02 seconds apart, report the same container
        // position, so the shorter list does not move.
        Assert.Equal(3, three.Split("ButtonContainer active True in hierarchy True at (0, 50.32, 0)").Length);
    }

    [Fact]
    public void BookTurnsPagesAcrossTabsLiftsACardAndCloses()
    {
        // The book is paged backwards and forwards across two tabs, a card is lifted, and the book
        // is closed both by its back button and by Escape. The assertions only require each page
        // text and state to appear somewhere in the output.
        string output = HostRun.Run(HostRun.Player(), "wait 3; click DeckButton; wait 2; show BookCamera; click BookPreviousPage; wait 1; show PageText; "
            + "click BookNextPage; wait 1; click BookNextPage; wait 1; show PageText; "
            + "click Tab2/TabButton; wait 1; show Book; click BookBurn(Clone); wait 1; show BookBurn(Clone); click BookBack" + "Button; wait 0.2; click BookNextPage; wait 2.5; show MainMenuPlate; click DeckButton; wait 2; key Escape; wait 2.5; show Book");
        Assert.Contains("BookCamera active True", output);
        Assert.Contains("text \"2/2\"", output);
        Assert.Contains("text \"1/1\"", output);
        Assert.Contains("currentTab=1, currentPage=0", output);
        Assert.Contains("isUp=True", output);
        Assert.Contains("MainMenuPlate active True", output);
        Assert.Contains("Book active False", output);
    }

    [Fact]
    public void DailyBonusGivesTheCoinsWhenCollectShowsAndCountsDownAgain()
    {
        string save = HostRun.Player();
        // `DailyBonus` is clicked twice. `Text` reads the balance dumped after the second click,
        // so that balance must still equal `dailyCoins`, meaning the second collection added
        // nothing.
        string output = HostRun.Run(save, "wait 2; show DailyBonusTimer; click DailyBonus; wait 1; show DailyBonusTimer; show Coins_Num; click DailyBonus; wait 1; show Coins_Num");
        Assert.Contains("text \"COLLECT\"", output);
        Assert.Contains("text \"23:59:5", output);
        Assert.Equal(DailyBonusScreen.dailyCoins.ToString(), Text(output, "Coins_Num"));
        Assert.Contains("lastDailyGift=", File.ReadAllText(Path.Combine(save, "playerprefs.txt")));
    }

    [Fact]
    public void DeckAndPlayMenusShowTheirChoicesAndTheCoinMenu()
    {
        string output = HostRun.Run(HostRun.Player(), "wait 3; click PlayButton; wait 2.5; click NSFWDeckButton; wait 1; show NSFWComingSoon(Clone); "
            + "click OkButton; click BasicDeckButton; wait 2.5; click DeckChoice3; show DeckNotBought3; show DeckGlow; click TypeSelector2; show TypeFFA; "
            + "click DeckCard; wait 1; show DeckCard; click MoreCoinsButton; wait 1; show MoreCoinsMenu; click CoinMenuBackButton; wait 1; show PlayMenu; key Escape; wait 2; show MainMenuPlate");
        Assert.Contains("NSFWComingSoon(Clone) active True", output);
        Assert.Contains("DeckNotBought3 active True", output);
        Assert.Contains("DeckChoice3/DeckGlow active True", output);
        Assert.Contains("TypeFFA active True", output);
        Assert.Contains("isUp=True", output);
        Assert.Contains("MoreCoinsMenu active True", output);
        Assert.Contains("PlayMenu active True", output);
        Assert.Contains("MainMenuPlate active True", output);
    }

    [Fact]
    public void FaderFadesToBlackAndBackWithinASecond()
    {
        // At 0.95 seconds into the transition the fader must be fully opaque. The substring makes
        // the fully transparent dump count only if it comes after that.
        string output = HostRun.Run(HostRun.Player(), "wait 3; click DeckButton; wait 0.95; show GameController; wait 1; show GameController");
        Assert.Contains("alpha=1,", output);
        Assert.Contains("alpha=0,", output.Substring(output.IndexOf("alpha=1,")));
    }

    [Fact]
    public void MusicMovesToTheNextTrackAndEffectsPlayWithTheirDelayUnlessSoundIsOff()
    {
        // After 61 seconds the music should have moved on to the second ambient track. In
        // `shows[2]` the popup sound has not played yet right after the options close, and in
        // `shows[3]`, 0.2 seconds later, it has, which shows the effect's delay.
        string output = HostRun.Run(HostRun.Player(), "wait 61; show SoundManager; show Reporter; click OptionsButton; click OptionsClose; show SoundManager; wait 0.2; show SoundManager");
        Assert.Contains("clip Ambient2", output);
        Assert.DoesNotContain("draws=0", output);
        string[] shows = output.Split("> show SoundManager");
        Assert.DoesNotContain("shots popUpOpen", shows[2]);
        Assert.Contains("shots popUpOpen", shows[3]);
        // With sound switched off, the same popup effect must never be played.
        string off = HostRun.Run(HostRun.Player(), "wait 3; click OptionsButton; click SoundToggle; click OptionsClose; wait 0.5; show SoundManager");
        Assert.DoesNotContain("shots popUpOpen", off);
    }
}
