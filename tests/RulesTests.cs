/*
 * Runs the game's rules inside the test process, on the scene that `EngineFixture` starts once for
 * the whole "Engine" collection. Because xUnit does not run tests of one collection in parallel,
 * these classes can share and change `GameController.instance` and `PlayerPrefs` without racing.
 * `Build` resets the one deck before each deck test, and `Engine.Run` advances game time by the
 * given seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class RulesTests
{
    static Deck Deck => GameController.instance.deck;

    /// <summary>
    /// Sets the mode, the seat count, deck type 0 and the single deck-1 setup before clearing and
    /// recreating the deck, since `CreateDeck` reads these settings.
    /// </summary>
    static Deck Build(CardSetup setup, int players)
    {
        GameController.isTutorial = false;
        GameController.instance.activePlayers = players;
        NextPeerManager.deckType = 0;
        Deck.howManyCardsFromTypeDeck1 = new[] { setup };
        Deck.ClearDeck();
        Deck.CreateDeck();
        return Deck;
    }

    [Fact]
    public void DeckHoldsTheSetupWithOneDefuseAPlayerOnTopAndNoExplosionInTheFirstSlots()
    {
        CardSetup setup = new CardSetup { attack = 4, defuse = 2, skip = 4, future = 3, explosion = 3, coin = 6, bomb = 1 };
        Deck deck = Build(setup, 3);

        int[] counts = setup.ToArray();
        // Each of the three players adds one defuse on top of the setup's two.
        counts[(int)CardType.DEFUSE] += 3;
        // Checks all 18 card type values by their integer index.
        for (int t = 0; t < 18; t++) Assert.Equal(counts[t], deck.cards.Count(c => (int)c.type == t));
        Assert.All(deck.cards.Take(3), c => Assert.Equal(CardType.DEFUSE, c.type));
        // After the three defuses, the next nine cards (three per player) contain no explosion.
        Assert.All(deck.cards.Skip(3).Take(3 * 3), c => Assert.NotEqual(CardType.EXPLOSION, c.type));
        Assert.Equal(deck.cards.Count.ToString(), deck.cardsLeftLabel.text);
    }

    [Fact]
    public void ShufflingKeepsTheCardsAndAnyCardMayKeepItsPlace()
    {
        Deck deck = Build(new CardSetup { attack = 3, skip = 3, future = 3, shuffle = 3 }, 2);
        List<Card> before = deck.cards.ToList();
        deck.ShuffleTheWholeDeck(deck.cards);
        // Sorting both lists by hash compares them as multisets, so the same cards must be present
        // in any order.
        Assert.Equal(before.OrderBy(c => c.GetHashCode()), deck.cards.OrderBy(c => c.GetHashCode()));
        int kept = 0;
        for (int n = 0; n < 20; n++)
        {
            before = deck.cards.ToList();
            deck.ShuffleTheWholeDeck(deck.cards);
            kept += before.Where((c, i) => c == deck.cards[i]).Count();
        }
        // 14 cards (12 from the setup plus two defuses) are compared over 20 shuffles. A uniform
        // shuffle keeps about one card in place per shuffle, so a total near 20 is expected, and 5
        // to 60 allows for chance.
        Assert.InRange(kept, 5, 60);
    }

    [Fact]
    public void CardTypeComesFromItsOneBasedIdAndAMissingVariationUsesTheFirst()
    {
        Assert.Equal(CardType.ATTACK, new Card(1, 0).type);
        Assert.Equal(CardType.BOMB_CARD, new Card(18, 0).type);
        // Id 10 gives the duplicate type. Variation 5 has no model, so the first variation's model
        // is used, and it comes with a disabled collider.
        Card extra = new Card(10, 5);
        Assert.Equal(CardType.DUPLICATE, extra.type);
        Assert.StartsWith("Duplicate_0", extra.model.name);
        Assert.NotNull(extra.model.GetComponent<CardClick>());
        Assert.False(extra.model.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void DelayedCallsRunInOrderOnceTheirDelayHasPassedAndAFailureStopsNoOther()
    {
        List<string> ran = new List<string>();
        // The three calls at 0.5 seconds are queued in order, with a throwing one in the middle.
        // The call at 0.1 seconds is queued last.
        DelayedCall.call(0.5f, v => ran.Add("a"));
        DelayedCall.call(0.5f, v => throw new System.Exception("fails"));
        DelayedCall.call(0.5f, v => ran.Add((string)v), "b");
        DelayedCall.call(0.1f, v => ran.Add("c"));
        Engine.Run(0.2f);
        Assert.Equal(new[] { "c" }, ran);
        // The 0.4-second run comes on top of the earlier 0.2, so the clock reaches 0.6 and the
        // 0.5-second calls run in the order they were queued. The exception in the middle must not
        // stop `b`.
        Engine.Run(0.4f);
        Assert.Equal(new[] { "c", "a", "b" }, ran);
    }
}

[Collection("Engine")]
public class DailyGiftTests
{
    [Fact]
    public void DailyBonusCountsDownFromTheLastCollectionAndNeverBelowZero()
    {
        GameController game = GameController.instance;
        System.DateTime now = game.curNetworkTime.GetTime();
        // A last collection 23 hours ago should leave 59 to 60 minutes, and the main menu must be
        // showing.
        PlayerPrefs.SetString("lastDailyGift", (now - System.TimeSpan.FromHours(23)).Ticks.ToString());
        new DailyGifts();
        double left = game.DailyBonusObject.GetComponent<DailyBonusScreen>().timeToGift.TotalMinutes;
        Assert.InRange(left, 59, 60);
        Assert.True(MainMenuController.instance.isShown);

        // 25 hours ago would be negative time left, so it is clamped to zero.
        PlayerPrefs.SetString("lastDailyGift", (now - System.TimeSpan.FromHours(25)).Ticks.ToString());
        DailyGifts.instance.CheckForGift(false);
        Assert.Equal(System.TimeSpan.Zero, game.DailyBonusObject.GetComponent<DailyBonusScreen>().timeToGift);
    }
}
