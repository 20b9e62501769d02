/*
 * Plays match rules directly on the shared GameController.instance in this process. NewMatch
 * resets it to a fresh table with empty hands and a cleared Nextpeer.pushed log, and Give puts a
 * chosen card straight into a hand. Each test then plays cards, targets players or feeds remote
 * messages to RecieveCommand, runs the Engine clock so delayed effects finish, and checks hands,
 * draws, deaths and pushed commands. Because these statics are shared, the class sits in the
 * Engine collection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules a match rests on, on the game's own table in this process.</summary>
[Collection("Engine")]
public class CardRulesTests
{
    static GameController Game => GameController.instance;

    static PlayerCard[] NewMatch(int players, int local = 0, bool bots = false)
    {
        GameController.isTutorial = false;
        GameController.isBotGame = bots;
        NextPeerManager.deckType = 0;
        Game.deck.howManyCardsFromTypeDeck1 = new[] { new CardSetup { attack = 5, skip = 5, future = 5, shuffle = 5, coin = 5 } };
        Game.playerId = local;
        // Ids run from 0 to players minus one. The lower-case name is the sender that
        // RecieveCommand is given in the tests below, and with bots every player except the local
        // one is a bot.
        Game.InitPlayers(Enumerable.Range(0, players).Select(i => new PlayerData(i, "p" + i, "P" + i, "", bots && i != local)).ToList());
        Game.gameOver = false;
        Game.startedGame = true;
        // Whatever InitPlayers dealt is removed, so a hand holds only what Give adds.
        foreach (PlayerCard p in Game.players) { p.isReady = true; p.hand.cards.ToList().ForEach(c => c.RemoveCard(0)); }
        Nextpeer.pushed.Clear();
        return Game.players;
    }

    static Card Give(PlayerCard p, CardType type)
    {
        // The card is linked to the hand and added to its list directly, so nothing leaves the
        // deck.
        Card c = new Card((int)type + 1, 0) { hand = p.hand };
        p.hand.cards.Add(c);
        return c;
    }

    [Fact]
    public void SeatsCountFromTheLocalPlayerAndSwapTheFirstTwoOpponentsAtLargerTables()
    {
        // localId counts seats from the local player, and from three players up the first two
        // opponents trade seats. With four players and player 3 local, players 0, 1 and 2 sit one,
        // two and three seats on, and the swap turns that into 2, 1, 3.
        Assert.Equal(new[] { 1, 0 }, NewMatch(2, 1).Select(p => p.localId));
        Assert.Equal(new[] { 0, 2, 1 }, NewMatch(3, 0).Select(p => p.localId));
        Assert.Equal(new[] { 2, 1, 3, 0 }, NewMatch(4, 3).Select(p => p.localId));
        Assert.True(Game.players[3].local);
    }

    [Fact]
    public void AttackAddsADrawToTheTargetUnlessATrapTurnsItBack()
    {
        PlayerCard[] p = NewMatch(3);
        p[0].activeCard = Give(p[0], CardType.ATTACK);
        p[0].FinishTargeting(p[1]);
        // The target's draws go from one to two, and the push names the target by its index.
        Assert.Equal(2, p[1].cardDraws);
        Assert.Contains("AttackPlayer:1", Nextpeer.pushed);

        Card trap = Give(p[2], CardType.TRAP);
        p[0].activeCard = Give(p[0], CardType.ATTACK);
        p[0].FinishTargeting(p[2]);
        // The target's trap is played instead, so the target keeps one draw and the attacker takes
        // two.
        Assert.True(trap.isPlayed);
        Assert.Equal(1, p[2].cardDraws);
        Assert.Equal(2, p[0].cardDraws);
    }

    [Fact]
    public void EveryCardTypePlayedFromTheHandSendsItsCommandAndTheOthersGoBack()
    {
        PlayerCard[] p = NewMatch(2);
        Game.currentTurn = 0;
        p[0].hand.ActivateHand();
        p[0].cardDraws = 1;
        foreach (CardType t in new[] { CardType.SKIP, CardType.FUTURE, CardType.SHUFFLE, CardType.DRAW_CARD, CardType.MASS_ATTACK, CardType.MASS_BURN })
        {
            Give(p[1], CardType.COIN_CARD);
            p[0].cardDraws = 1;
            Card c = Give(p[0], t);
            c.ClickCard();
            Assert.True(c.isPlayed, t.ToString());
            p[0].hand.ActivateHand();
        }
        // Six cards give eight pushes: mass attack sends a PlayCard and a MassAttackPlayer, and
        // mass burn sends a PlayCard and then a MassBurnPlayer, whose tail is checked only by its
        // start.
        Assert.Equal(new[] { "PlayCard:2", "PlayCard:3", "PlayCard:4", "PlayCard:12", "PlayCard:10", "MassAttackPlayer:1", "PlayCard:11" }, Nextpeer.pushed.Take(7));
        Assert.StartsWith("MassBurnPlayer:1,", Nextpeer.pushed[7]);

        foreach (CardType t in new[] { CardType.BURN, CardType.RETURN_CARD })
        {
            Give(p[1], CardType.SKIP);
            Card c = Give(p[0], t);
            c.ClickCard();
            // Burn and return wait for a target, and only FinishTargeting plays them.
            Assert.True(p[0].isTargeting);
            p[0].FinishTargeting(p[1]);
            Assert.True(c.isPlayed);
        }
        Assert.Contains(Nextpeer.pushed, m => m.StartsWith("BurnPlayer:1,"));
        Assert.Contains(Nextpeer.pushed, m => m.StartsWith("ReturnPlayer:1,"));

        Card duplicate = Give(p[0], CardType.DUPLICATE);
        Card copied = Give(p[0], CardType.SKIP);
        duplicate.ClickCard();
        copied.ClickCard();
        Assert.Contains("DuplicateCard:2,0", Nextpeer.pushed);

        foreach (CardType t in new[] { CardType.COIN_CARD, CardType.DEFUSE, CardType.TRAP, CardType.BOMB_CARD })
        {
            Card c = Give(p[0], t);
            c.ClickCard();
            // These four types stay in the hand when clicked.
            Assert.False(c.isPlayed, t.ToString());
        }

        // Only two cards are left when future is played, and eight seconds later the deck's
        // collider is on again.
        Game.deck.cards.RemoveRange(0, Game.deck.cards.Count - 2);
        Give(p[0], CardType.FUTURE).ClickCard();
        Engine.Run(8);
        Assert.True(Game.deck.GetComponent<Collider>().enabled);

        Nextpeer.pushed.Clear();
        p[0].cardDraws = 1;
        Give(p[0], CardType.GOLD_SKIP).ClickCard();
        Assert.Equal(new[] { "PlayCard:13", "EndTurn" }, Nextpeer.pushed);
    }

    [Fact]
    public void StealTakesABombFirstAndTheBombGoesOffWithoutADefuse()
    {
        PlayerCard[] p = NewMatch(2);
        Give(p[1], CardType.COIN_CARD);
        Card bomb = Give(p[1], CardType.BOMB_CARD);
        p[0].activeCard = Give(p[0], CardType.STEAL);
        p[0].FinishTargeting(p[1]);
        // The bomb is the card taken, although the coin was given first. With no defuse in the
        // thief's hand, it goes off within five seconds and the death screen shows.
        Assert.Same(p[0].hand, bomb.hand);
        Assert.Contains("StealPlayer:1," + (int)CardType.BOMB_CARD, Nextpeer.pushed);
        Engine.Run(5);
        Assert.True(p[0].isDead);
        Assert.True(Game.YoureDeadObject.activeSelf);
    }

    [Fact]
    public void RemoteCommandsAreAppliedAndOnesFromABotOrAStrangerAreIgnored()
    {
        PlayerCard[] p = NewMatch(3);
        Card attack = Give(p[0], CardType.ATTACK);
        Card coin = Give(p[0], CardType.COIN_CARD);
        Give(p[1], CardType.BURN);
        Give(p[1], CardType.STEAL);
        Give(p[1], CardType.SKIP);
        Give(p[1], CardType.ATTACK);
        int deck = Game.deck.cards.Count;

        GameController.RecieveCommand("BurnPlayer:0," + (int)CardType.ATTACK, "p1");
        GameController.RecieveCommand("StealPlayer:0," + (int)CardType.COIN_CARD, "p1");
        GameController.RecieveCommand("PlayCard:" + (int)CardType.SKIP, "p1");
        GameController.RecieveCommand("AttackPlayer:2", "p1");
        Assert.Equal(2, p[2].cardDraws);
        GameController.RecieveCommand("DrawCard", "p2");
        GameController.RecieveCommand("DrawCard", "stranger");
        // Three seconds let the remote effects finish: the burned attack card is gone, the stolen
        // coin sits with p1, and only p2's draw took a card from the deck, since the stranger's
        // draw is dropped.
        Engine.Run(3);

        Assert.Null(attack.model);
        Assert.Same(p[1].hand, coin.hand);
        Assert.Equal(deck - 1, Game.deck.cards.Count);
        Assert.Single(p[2].hand.cards);
        GameController.RecieveCommand("Chat:0,1", "p2");
        Engine.Run(0.5f);
        Assert.Equal("Hello!", ChatBubbleController.instance.activePhrase[1].transform.Find("Text").GetComponent<TextMesh>().text);

        GameController.RecieveCommand("PlayerQuit", "p2");
        Engine.Run(3);
        Assert.True(p[2].isDead);

        PlayerCard[] b = NewMatch(2, 0, true);
        GameController.RecieveCommand("DrawCard", "p1");
        // In a bot match, a draw sent under the bot's id is ignored.
        Assert.Empty(b[1].hand.cards);
    }

    [Fact]
    public void ExplosionTakesADefuseAndGoesBackIntoTheDeckElseThePlayerExplodes()
    {
        PlayerCard[] p = NewMatch(3);
        Card defuse = Give(p[0], CardType.DEFUSE);
        int deck = Game.deck.cards.Count;
        Give(p[0], CardType.EXPLOSION).PlayCard();
        Engine.Run(3);
        Assert.Null(defuse.model);
        Assert.False(p[0].isDead);
        Assert.Equal(deck + 1, Game.deck.cards.Count);
        Assert.Equal(CardType.EXPLOSION, Game.deck.cards.Last(c => c.type == CardType.EXPLOSION).type);

        Give(p[1], CardType.EXPLOSION).PlayCard();
        p[1].cardDraws = 2;
        // EndTurn runs on a background thread with a five-second join, so a hang fails the test
        // instead of stalling the run.
        var endTurn = new System.Threading.Thread(() => p[1].EndTurn()) { IsBackground = true };
        endTurn.Start();
        Assert.True(endTurn.Join(5000));
        Engine.Run(5);
        Assert.True(p[1].isDead);
        Assert.Equal(2, Game.activePlayers);
    }

    [Fact]
    public void TenthCardBurnsAndAnEmptyDeckEndsTheTurn()
    {
        PlayerCard[] p = NewMatch(2);
        for (int i = 0; i < 9; i++) Give(p[0], CardType.COIN_CARD);
        // Nine coins fill the hand, so the tenth card drawn is burned and the hand stays at nine.
        Card drawn = Game.deck.DrawCard(p[0], false);
        Engine.Run(3);
        Assert.Null(drawn.model);
        Assert.Equal(9, p[0].hand.cards.Count);

        Game.currentTurn = 0;
        p[0].cardDraws = 2;
        Game.deck.ClearDeck();
        Assert.Null(Game.deck.DrawCard(p[0]));
        // With the deck cleared the draw gives null, the turn ends with currentTurn at -1, and the
        // draws drop from two to one.
        Assert.Equal(-1, Game.currentTurn);
        Assert.Equal(1, p[0].cardDraws);
    }

    [Fact]
    public void WinnerGetsTheTableScoreAndFiveForEachCoinInHand()
    {
        PlayerCard[] p = NewMatch(3);
        Give(p[0], CardType.COIN_CARD);
        Give(p[0], CardType.COIN_CARD);
        Give(p[0], CardType.SKIP);
        p[1].RemovePlayer();
        p[2].RemovePlayer();
        Assert.True(Game.YouWinObject.activeSelf);
        // Worked example: +12 is ten for the two coins plus two from the table, and the skip adds
        // nothing.
        Assert.Equal("+12", Game.YouWinObject.GetComponent<GameOverScreen>().coinWonTexts[0].text);
    }

    [Fact]
    public void BotAttacksTheOpponentWithFewestCardsAndStealsFromTheOneWithMostAndStopsOnceTheMatchIsOver()
    {
        PlayerCard[] p = NewMatch(3, 0, true);
        Give(p[0], CardType.SKIP);
        Give(p[0], CardType.SKIP);
        Give(p[1], CardType.ATTACK);
        Give(p[2], CardType.SKIP);
        typeof(PlayerCard).GetMethod("UseOffense", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(p[1], null);
        Engine.Run(1);
        // The bot attacks p2, who holds one card against p0's two.
        Assert.Equal(2, p[2].cardDraws);

        Give(p[1], CardType.ATTACK);
        Card steal = Give(p[1], CardType.STEAL);
        typeof(PlayerCard).GetMethod("UseOffense", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(p[1], null);
        Engine.Run(3);
        Assert.Equal(3, p[2].cardDraws);
        // Holding attack and steal, the bot attacks p2 again and steals from p0, who has the most
        // cards.
        Assert.Single(p[0].hand.cards);
        Assert.True(steal.isPlayed);

        Give(p[1], CardType.FUTURE);
        Game.deck.cards.RemoveRange(0, Game.deck.cards.Count - Game.deck.sizeOfDeck / 2);
        int left = Game.deck.cards.Count;
        Game.StartCoroutine(p[1].TurnAI());
        Engine.Run(3);
        Game.gameOver = true;
        Engine.Run(10);
        // Once gameOver is set, the deck still holds the count it had when the bot's turn began,
        // even after ten more seconds.
        Assert.Equal(left, Game.deck.cards.Count);

        p = NewMatch(3, 0, true);
        Give(p[0], CardType.SKIP);
        Give(p[1], CardType.ATTACK);
        Give(p[1], CardType.FUTURE);
        p[2].Explode();
        Game.deck.cards.RemoveAll(c => c.type == CardType.EXPLOSION || c.type == CardType.ATTACK);
        Game.deck.cards.RemoveRange(0, Game.deck.cards.Count - 2);
        Game.currentTurn = 1;
        Game.StartCoroutine(p[1].TurnAI());
        Engine.Run(20);
        Assert.True(p[2].isDead);
        Assert.Equal(2, p[0].cardDraws);
        // With p2 dead and the deck cut to two cards with no explosions or attacks, the bot's
        // attack falls on p0 and the turn then passes to 0.
        Assert.Equal(0, Game.currentTurn);
    }

    [Fact]
    public void HistoryKeepsTheSixNewestPlaysNewestFirst()
    {
        PlayerCard[] p = NewMatch(2);
        HistoryController history = HistoryController.instance;
        history.ClearEntries();
        for (int i = 0; i < 7; i++) history.AddEntry(p[i % 2], Give(p[0], CardType.SKIP), p[1]);
        Engine.Run(1);
        var rows = history.transform.Cast<Transform>().Where(t => t.gameObject.name.StartsWith("HistoryEntry")).ToList();
        Engine.Run(0.1f);
        // The null test also skips destroyed rows, because Object's equality treats a destroyed
        // object as null. Seven plays, alternating and starting from P0, leave six rows.
        Assert.Equal(6, history.transform.Cast<Transform>().Count(t => t != null && t.gameObject != null && t.name.StartsWith("HistoryEntry")));
        Assert.Equal("P0", rows.Last().Find("Avatar_Me/Player_Name").GetComponent<TextMesh>().text);
    }
}
