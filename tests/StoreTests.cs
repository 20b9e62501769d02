/*
 * Checks coins, deck purchases, coin packs, restores and removed ads through the host process.
 * Each test seeds `cloud.txt` and `store.txt` with `HostRun.Player`, runs a script, and then reads
 * the dumps in standard output together with the two files the host leaves behind. `Store` and
 * `HostRun.Cloud` return those files so the saved balances and owned decks can be checked after
 * the run.
 */
using System.IO;
using Xunit;

/// <summary>Coins, decks and cloud saves, through the game's scenes and the store stand-in.</summary>
public class StoreTests
{
    /// <summary>
    /// Goes from the main menu into the play menu with the basic deck chosen.
    /// </summary>
    const string ToPlayMenu = "wait 3; click PlayButton; wait 2.5; click BasicDeckButton; wait 2.5; ";

    static string Store(string save) => File.ReadAllText(Path.Combine(save, "store.txt"));

    [Fact]
    public void BalanceShowsOnTheMenusIsMirroredToTheCloudAndTheCloudWinsAtTheNextStart()
    {
        // The cloud says 120 and the store says 10. The menu must show 120, and both files must
        // end up holding 120.
        string save = HostRun.Player("coin_currency_ID_CLOUD=120\n", "coin_currency_ID=10\n");
        string output = HostRun.Run(save, ToPlayMenu + "show PlayMenu_New/Coins_Num; show Coins_NumShadow");
        Assert.Contains("text \"120\"", output);
        Assert.Contains("coin_currency_ID=120", Store(save));
        Assert.Contains("coin_currency_ID_CLOUD=120", HostRun.Cloud(save));
        // Once the cloud line is gone, the next start must still show 120, which now has to come
        // from the store.
        File.WriteAllText(Path.Combine(save, "cloud.txt"), "tutorialStage=4\n");
        Assert.Contains("text \"120\"", HostRun.Run(save, ToPlayMenu + "show PlayMenu_New/Coins_Num"));
    }

    [Fact]
    public void BuyingADeckTakesItsPriceAndGivesTheLowerDecksAndTheirTournaments()
    {
        string save = HostRun.Player("", "coin_currency_ID=300\n");
        // Starting from 300 coins, buying deck 3 should leave 50 and also add deck 2. The new
        // ownership is written to both the store and the cloud files.
        string output = HostRun.Run(save, ToPlayMenu + "click DeckChoice3; click PlayDeckButton; wait 0.5; show QuestionPopup(Clone)/Text; click YesButton; wait 1.5; show DeckBought3; show PlayMenu_New/Coins_Num");
        Assert.Contains("text \"Are you sure?\"", output);
        Assert.Contains("DeckBought3 active True", output);
        Assert.Contains("ADDING DECK 2", output);
        Assert.Contains("ADDING DECK 3", output);
        Assert.Contains("text \"50\"", output);
        Assert.Contains("deck_2_ID=1", Store(save));
        Assert.Contains("deck_3_ID_CLOUD=1", HostRun.Cloud(save));

        // An empty store cannot pay for deck 5. The popup then closes the play menu and opens the
        // coin menu.
        string poor = HostRun.Run(HostRun.Player(), ToPlayMenu + "click DeckChoice5; click PlayDeckButton; wait 0.5; show QuestionPopup(Clone)/Text; click YesButton; wait 1.5; show PlayMenu; show MoreCoinsMenu");
        Assert.Contains("text \"You need more coins\"", poor);
        Assert.Contains("PlayMenu active False", poor);
        Assert.Contains("MoreCoinsMenu active True", poor);
    }

    [Fact]
    public void CoinPackShowsItsMarketPriceAndAnUnpaidPurchaseGivesNothing()
    {
        string save = HostRun.Player("", "coin_currency_ID=5\n");
        // The pack's price comes from the market listing. The purchase is not paid, so the mask
        // must close again and the balance stays at 5.
        string output = HostRun.Run(save, ToPlayMenu + "click MoreCoinsButton; wait 1; click Pack7; show PackGlow7; show MoreCoinsMenu/Price; click BuyButton; show BlackMask");
        Assert.Contains("PackGlow7 active True", output);
        Assert.Contains("text \"$99.99\"", output);
        Assert.Contains("purchase of coins_15000_prod_id not paid", output);
        Assert.Contains("BlackMask active False", output);
        Assert.Contains("coin_currency_ID=5", Store(save));
    }

    [Fact]
    public void RestoreTakesTheDecksTheCloudMarksOwnedBehindTheMask()
    {
        string save = HostRun.Player("deck_4_ID_CLOUD=1\nremoveAds=1\n");
        // Splitting on the mask dumps gives three states: hidden before the sync, shown right
        // after `iCloudSync`, and hidden again 10.5 seconds later. Meanwhile the deck that the
        // cloud marks as owned is added to the store.
        string output = HostRun.Run(save, "wait 3; show BlackMask; click iCloudSync; show BlackMask; wait 5.5; show GiftBox; wait 5; show BlackMask");
        string[] masks = output.Split("> show BlackMask");
        Assert.Contains("BlackMask active False", masks[1]);
        Assert.Contains("BlackMask active True", masks[2]);
        Assert.Contains("BlackMask active False", masks[3]);
        Assert.Contains("ADDING DECK 4", output);
        Assert.Contains("GiftBox active False", output);
        Assert.Contains("deck_4_ID=1", Store(save));
    }

    [Fact]
    public void RemovedAdsHideTheGiftBoxAtTheStart()
    {
        // A cloud flag for removed ads should hide the gift box as soon as the menu appears.
        string output = HostRun.Run(HostRun.Player("removeAds=1\n"), "wait 3; show GiftBox");
        Assert.Contains("GAME ADS REMOVED", output);
        Assert.Contains("GiftBox active False", output);
    }
}
