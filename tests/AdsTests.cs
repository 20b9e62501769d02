/*
 * Checks adverts, the update prompt and the rate box in two ways. AdsTests runs the game in a host
 * from a script of clicks, waits and peer messages, then searches the text output. AdRotationTests
 * calls GameAds directly in this process and compares the show counts of the three ad network
 * classes, resetting GameAds' static counters with Restart before each test.
 */
using System.Reflection;
using ChartboostSDK;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Ads, updates and the rate box.</summary>
public class AdsTests
{
    const string Remote = "100000000000000002";
    /// <summary>
    /// Once the deck is chosen, the remote peer quits and leaves the local player alone, so the
    /// match ends as a win.
    /// </summary>
    const string Won = "click PlayDeckButton; wait 1; peer " + Remote + " PlayerQuit; wait 6; ";
    const string ThreeMatches = "wait 3; click PlayButton; wait 2.5; click BasicDeckButton; wait 2.5; " + Won + "click YouWin; wait 3; " + Won + "click YouWin; wait 3; " + Won;

    [Fact]
    public void NewerVersionAsksForTheUpdateAndOnlyAnOptionalOneCanBeClosed()
    {
        string optional = HostRun.Run(HostRun.Player(), "wait 2; show UpdateCloseButton; click UpdateCloseButton; show NetConnectionScreen", web: HostRun.Web("<number>1.0.1</number>"));
        Assert.Contains("FORCING UPDATE", optional);
        Assert.Contains("UpdateCloseButton active True", optional);
        Assert.Contains("NetConnectionScreen active False", optional);

        // Version 1.0.2 makes the update forced: there is no close button, the prompt text goes
        // into iCloudSyncText, and no Chartboost cache request is logged.
        string forced = HostRun.Run(HostRun.Player(), "wait 2; show UpdateCloseButton; show iCloudSyncText", web: HostRun.Web("<number>1.0.2</number>"));
        Assert.Contains("UpdateCloseButton active False", forced);
        Assert.Contains("New version available. Tap to update.", forced);
        Assert.DoesNotContain("Chartboost: cache", forced);

        Assert.DoesNotContain("FORCING UPDATE", HostRun.Run(HostRun.Player(), "wait 2", web: HostRun.Web("<number>0.9.0</number>")));
    }

    [Fact]
    public void InterstitialComesEverySecondMatchAndTheRateBoxAfterTheThird()
    {
        string output = HostRun.Run(HostRun.Player(), ThreeMatches + "show RateNowBox; click RateNowBox; show RateNowBox", "remote");
        // Split gives one more piece than there are markers, hence the minus one. Three ended
        // matches log the marker three times, yet only one interstitial shows, because ads come on
        // every second match.
        Assert.Equal(3, output.Split("GAME ENDED SHOW ADS").Length - 1);
        Assert.Equal(1, output.Split("Chartboost: show interstitial").Length - 1);
        Assert.Contains("RateNowBox active True", output);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + GameAds.gameID, output);
        // Only the text after the last show command is searched, because the earlier show printed
        // active True.
        Assert.Contains("RateNowBox active False", output.Substring(output.LastIndexOf("> show RateNowBox")));
    }

    [Fact]
    public void GiftBoxShowsAGiftAdvert()
    {
        Assert.Contains("Chartboost: show interstitial", HostRun.Run(HostRun.Player(), "wait 3; click GiftBox/Gift"));
    }
}

[Collection("Engine")]
public class AdRotationTests
{
    /// <summary>
    /// Loads the ad setup again and runs the engine for a tenth of a second. It then zeroes both
    /// private show counters and sets curAfterTimes back to showAfterTimes through reflection, so
    /// every test counts from the same start.
    /// </summary>
    static void Restart()
    {
        GameAds.removedAds = false;
        GameAds.StartLoading();
        UnityEngine.Engine.Run(0.1f);
        foreach (string counter in new[] { "adsShowed", "adsGiftShowed" })
            typeof(GameAds).GetField(counter, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        FieldInfo times = typeof(GameAds).GetField("showAfterTimes", BindingFlags.NonPublic | BindingFlags.Static);
        typeof(GameAds).GetField("curAfterTimes", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, times.GetValue(null));
    }

    static int[] Shown() => new[] { Chartboost.shown, AppLovin.shown, Advertisement.shown };

    static int[] Since(int[] before) { int[] now = Shown(); return new[] { now[0] - before[0], now[1] - before[1], now[2] - before[2] }; }

    [Fact]
    public void InterstitialsFollowEachNetworksShareOfAWindowOfTenOnEverySecondCall()
    {
        Restart();
        int[] before = Shown();
        GameAds.ShowAdvert();
        Assert.Equal(new[] { 0, 0, 0 }, Since(before));
        GameAds.ShowAdvert();
        Assert.Equal(new[] { 1, 0, 0 }, Since(before));
        // Twenty calls in all give ten interstitials, one on every second call, split five, two
        // and three across Chartboost, AppLovin and Advertisement.
        for (int i = 0; i < 18; i++) GameAds.ShowAdvert();
        Assert.Equal(new[] { 5, 2, 3 }, Since(before));
        Assert.True(AppLovin.HasPreloadedInterstitial());

        GameAds.removedAds = true;
        before = Shown();
        for (int i = 0; i < 4; i++) GameAds.ShowAdvert();
        Assert.Equal(new[] { 0, 0, 0 }, Since(before));
    }

    [Fact]
    public void GiftAdvertsRotateByTheirSharesEvenWithAdsRemoved()
    {
        Restart();
        GameAds.removedAds = true;
        int[] before = Shown();
        for (int i = 0; i < 10; i++) GameAds.ShowGiftAdvert();
        // Gift adverts ignore removedAds and show on every call: ten calls give five Chartboost
        // and five Advertisement shows, and none from AppLovin.
        Assert.Equal(new[] { 5, 0, 5 }, Since(before));
    }
}
