// Builds the game's levels as Unity's scenes would hold them: level 0 (the boot object), level 2
// (menus, book and table) and level 3 (the tutorial), with the objects the scripts find by name,
// the references and data the Inspector would give them, and blank placeholder art.
using System.Collections.Generic;
using UnityEngine;
using static Scene;

public static class Levels
{
    /// <summary>
    /// Each level index has its own builder; any other index, 1 included, falls through the switch
    /// and builds nothing. Program.Start hands this method to Engine.buildLevel before it loads
    /// level 0.
    /// </summary>
    public static void Build(int level)
    {
        switch (level)
        {
            case 0: Boot(); break;
            case 2: Menus(); break;
            case 3: Tutorial(); break;
        }
    }

    static void Boot()
    {
        // StoreControll, NextPeerManager and DelayedCall all share this one root object, which is
        // built for level 0 only.
        GameObject boot = Obj("StoreControll");
        StoreControll store = Add<StoreControll>(boot);
        // The mask starts inactive and is 2000 by 2000, far wider than the table. It sits at
        // height 90, below the fade plane at 95 and the cameras at 100 that Table builds.
        store.blackMask = Button("BlackMask", boot, 0, 90, 0, 2000, 2000, active: false);
        Add<NextPeerManager>(boot);
        Add<DelayedCall>(boot);
    }

    /// <summary>Each sound effect of the SoundManager, a short silent clip of its own name.</summary>
    static SoundManager Sounds(OptionsMenuController options)
    {
        GameObject go = Obj("SoundManager");
        SoundManager sounds = Add<SoundManager>(go);
        // The options reference may be null; Tutorial passes null because level 3 has no options
        // menu.
        sounds.tutorialAmbientVolumeMultiplier = 0.5f;
        sounds.optionsMenu = options;
        // The three ambient tracks are arrays, so the reflection loop below skips them. They get
        // their own lengths here: 60, 45 and 50 seconds.
        sounds.ambient = new[] { Sound("Ambient1", 60), Sound("Ambient2", 45), Sound("Ambient3", 50) };
        // Reflection walks the public fields of SoundManager. Each field typed exactly SoundEffect
        // gets a clip named after the field, with Sound's default length of 0.5 seconds. New
        // SoundEffect fields are therefore filled with no change here.
        foreach (var f in typeof(SoundManager).GetFields())
            if (f.FieldType == typeof(SoundEffect)) f.SetValue(sounds, Sound(f.Name));
        return sounds;
    }

    static GameObject CardPrefab(string name)
    {
        // The 0.3 scale is set on the object Prefab returns, after the prefab is made from the
        // art.
        GameObject card = Prefab(Art(name));
        card.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        return card;
    }

    static GameObject[] Cards(string name, int variations)
    {
        GameObject[] cards = new GameObject[variations];
        // Names get a zero-based suffix: Cards("Attack", 3) makes Attack_0, Attack_1 and Attack_2.
        // A count of 0 gives an empty array.
        for (int i = 0; i < variations; i++) cards[i] = CardPrefab(name + "_" + i);
        return cards;
    }

    static CardSetup Setup(params int[] counts)
    {
        CardSetup s = new CardSetup();
        // Counts are matched to fields by position in the array GetFields returns. The argument
        // order must follow that field order.
        var fields = typeof(CardSetup).GetFields();
        // Fields past the last count are not set here. For example, Setup(4, 2) sets only the
        // first two fields. More counts than fields would index past the array and throw.
        for (int i = 0; i < counts.Length; i++) fields[i].SetValue(s, counts[i]);
        return s;
    }

    /// <summary>
    /// The card table shared by levels 2 and 3: deck, seats, avatars, boards, turn controls,
    /// history, chat, pop-ups and the game camera.
    /// </summary>
    static GameController Table(GameObject gameControllerObject, bool menus)
    {
        // GameController and Fader share the object the caller passes in. The menus flag is true
        // for level 2 and false for the tutorial. It sets ExitGameButton.isTutorial and whether
        // the connection screen starts shown.
        GameController game = Add<GameController>(gameControllerObject);
        Fader fader = Add<Fader>(gameControllerObject);
        fader.fadePlane = Art("FadePlane", gameControllerObject, 0, 95, 0).GetComponent<Renderer>();
        // The fade plane at height 95 starts with its renderer off, so it covers nothing until
        // Fader turns it on.
        fader.fadePlane.enabled = false;

        GameObject table = Obj("Table");
        game.BoardGame = Art("BoardGame", table);
        game.Board1VS1 = Art("Board1VS1", table);
        game.BoardFFA = Art("BoardFFA", table);
        // MenuBackground sits 5 below the boards, at y -5.
        game.MenuBackground = Art("MenuBackground", table, 0, -5, 0);

        // Deck, with every card type's prefabs as many variations as Deck.Setup reads.
        GameObject deckObject = Button("Deck", table, 0, 2, 0, 20, 12);
        Deck deck = Add<Deck>(deckObject);
        deck.clickBlocker = Obj("ClickBlocker", deckObject);
        deck.CardsSplashEffect = Art("CardsSplashEffect", deckObject);
        // Three future-card slots are placed at x -25, 0 and 25, all at z 20 on the table.
        deck.futureCardsPos = new[] { Obj("Future1", table, -25, 20, 0).transform, Obj("Future2", table, 0, 20, 0).transform, Obj("Future3", table, 25, 20, 0).transform };
        // The cards-left label is a child of the deck object, so it moves with it. The
        // cards-to-draw label hangs off the table instead.
        deck.cardsLeftLabel = Text("CardsLeft", deckObject, "0", 12, 0, 0);
        deck.cardsToDrawLabel = Text("CardsToDraw", table, "0", 40, 0, -20);
        deck.attack = Cards("Attack", 3); deck.defuse = Cards("Defuse", 8); deck.skip = Cards("Skip", 4);
        deck.future = Cards("Future", 3); deck.shuffle = Cards("Shuffle", 4); deck.explosion = Cards("Explosion", 6);
        deck.burn = Cards("Burn", 3); deck.trap = Cards("Trap", 3); deck.steal = Cards("Steal", 3);
        deck.duplicate = Cards("Duplicate", 1); deck.mass_attack = Cards("MassAttack", 1); deck.mass_burn = Cards("MassBurn", 1);
        deck.draw_card = Cards("DrawCard", 1); deck.gold_skip = Cards("GoldSkip", 1); deck.coin_card = Cards("Coin", 1);
        deck.return_card = Cards("Return", 1); deck.clone_card = Cards("Clone", 1); deck.bomb_card = Cards("Bomb", 1);
        // Counts in CardSetup order: attack, defuse, skip, future, shuffle, explosion, burn, trap,
        // steal, duplicate, mass attack, mass burn, draw, gold skip, coin, return, clone, bomb.
        deck.howManyCardsFromTypeDeck1 = new[] { Setup(4, 2, 4, 3, 3, 3, 0, 0, 0, 0, 0, 0, 2, 0, 3), Setup(5, 2, 3, 3, 4, 3, 0, 0, 0, 0, 0, 0, 2, 0, 2) };
        // Deck 1's two setups each sum to 24 cards and leave steal and everything after draw
        // unset. Deck 2 keeps deck 1's first setup and adds burn 3, trap 2 and steal 3, for 35
        // cards.
        deck.howManyCardsFromTypeDeck2 = new[] { Setup(4, 2, 4, 3, 3, 3, 3, 2, 3, 0, 0, 0, 2, 0, 3) };
        // Deck 3 sets 16 fields, adding duplicate, mass attack and return at 2 each, with mass
        // burn and gold skip at 0. Its total is 36 cards.
        deck.howManyCardsFromTypeDeck3 = new[] { Setup(4, 2, 4, 3, 3, 3, 2, 2, 2, 2, 2, 0, 2, 0, 3, 2) };
        // Deck 4 sets 17 fields and fills mass burn, gold skip and clone too, for 42 cards. Deck 5
        // sets all 18 fields, with 3 defuses and 2 bombs, for 45 cards.
        deck.howManyCardsFromTypeDeck4 = new[] { Setup(4, 2, 4, 3, 3, 3, 2, 2, 2, 2, 2, 2, 2, 2, 3, 2, 2) };
        deck.howManyCardsFromTypeDeck5 = new[] { Setup(4, 3, 4, 3, 3, 3, 2, 2, 2, 2, 2, 2, 2, 2, 3, 2, 2, 2) };
        // The tutorial draw orders are written onto this same Deck, so they exist in level 2 as
        // well as level 3.
        Tutorials.Decks(deck);
        Animated(Obj("DeckAnimations", table));
        Animated(Obj("DrawCards_InfoPlate", table, 40, 0, -25));

        // Seats: Player1 is the local player's, at the bottom; the opponents' planes are targets.
        float[,] seats = { { 0, -60 }, { 0, 60 }, { -90, 0 }, { 90, 0 } };
        // Seat index i is player i + 1 throughout. Index 0 is the local player at (0, -60), index
        // 1 is opposite at (0, 60), and indexes 2 and 3 are at x -90 and 90.
        game.playerAvatars = new GameObject[4];
        GameObject avatars = Obj("Avatars", table);
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = Obj("Player" + (i + 1), table, seats[i, 0], 0, seats[i, 1]);
            seat.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            // Player1 keeps no rotation. Player2 turns 180 degrees, Player3 90 degrees and Player4
            // -90 degrees about y, so each faces the centre.
            if (i > 0) seat.transform.rotation = Quaternion.Euler(0, i == 1 ? 180 : i == 2 ? 90 : -90, 0);
            GameObject plane = Button("Plane", seat, 0, 0, 0, 60, 40);
            // The target plane starts with its collider off, so a seat cannot be tapped until
            // something turns it on.
            plane.GetComponent<Collider>().enabled = false;
            // frameId is the zero-based seat index, 0 to 3.
            Add<PlayerTargeting>(plane).frameId = i;
            // Avatars sit 1.3 times as far out as their seats. Player2's seat at (0, 60) puts its
            // avatar at (0, 0, 78), and Player3's at (-117, 0, 0).
            GameObject avatar = Art("Avatar_" + (i + 1), avatars, seats[i, 0] * 1.3f, 0, seats[i, 1] * 1.3f);
            Text("Player_Name", avatar);
            Art("Avatar_ImageHolder", avatar);
            Animated(Obj("AvatarGlow", avatar));
            // The your-turn marker has the avatar's x and z but is 1 higher, so it lies over the
            // avatar.
            Art("AvatarYourTurn_" + (i + 1), avatars, seats[i, 0] * 1.3f, 1, seats[i, 1] * 1.3f);
        }

        // Turn controls.
        GameObject yourTurn = Text("YourTurn", table, "", -40, 0, -25).gameObject;
        Animated(Obj("Timer", table));
        Animated(Art("YourTurnLabel", table));
        GameObject endTurn = Art("EndTurnButton", table, 60, 0, -40);
        Animated(endTurn);
        // The end turn label is a child of the button art, one unit above it. Its collider starts
        // off, so a click on it finds nothing until it is enabled.
        Button<EndTurnButton>("EndTurnLable", endTurn, 0, 1, 0).GetComponent<Collider>().enabled = false;
        game.EndTurnButtonGlow = Art("EndTurnButtonGlow", endTurn);
        game.EndTurnGreenMaterial = Material("EndTurnGreen");
        game.EndTurnRedMaterial = Material("EndTurnRed");
        GameObject glow = Art("Glow_Prefab", table);
        game.GlowPlayPrefab = Art("GlowPlay_Prefab", table, active: false);
        game.SkipCardEffect = Art("SkipCardEffect", table, active: false);
        game.CardsUsePrefab = Prefab(Art("CardsUse"));
        GameObject burn = Art("CardsBurn");
        Animated(burn);
        Art("Fire", burn);
        // The Fire child is added under the burn art before the prefab is taken from it.
        game.CardsBurnPrefab = Prefab(burn);
        game.AttackCardEffect = Prefab(Art("AttackCardEffect"));
        GameObject blow = Art("AvatarBlow");
        Text("AvatarBoomLable", blow, "BOOM");
        game.AvatarBlow = Prefab(blow);

        GameObject arrow = Obj("TargetArrow", table, 0, 10, -40);
        TargetArrow target = Add<TargetArrow>(arrow);
        // fromPoint repeats the arrow object's own position. Table sits at the origin, so local
        // and world coordinates agree here.
        target.fromPoint = new Vector3(0, 10, -40);
        target.ArrowPointer = Art("ArrowPointer", arrow);
        target.ArrowCircleInner = Art("ArrowCircleInner", arrow);
        target.ArrowCircleIOuter = Art("ArrowCircleOuter", arrow);
        GameObject block = Obj("ArrowBlock");
        Art("Block", block);
        // The arrow block is a top-level object with a Block art child. Only its prefab is kept,
        // in blockPrefab.
        target.blockPrefab = Prefab(block);

        // Game over screens: a tap goes on after three seconds.
        game.YoureDeadObject = Button("YoureDead", table, 0, 50, 0, 400, 300, active: false);
        GameOverScreen dead = Add<GameOverScreen>(game.YoureDeadObject);
        Text("PressToContinue", game.YoureDeadObject, "Tap to continue");
        game.YouWinObject = Button("YouWin", table, 0, 50, 0, 400, 300, active: false);
        GameOverScreen won = Add<GameOverScreen>(game.YouWinObject);
        Text("PressToContinue", game.YouWinObject, "Tap to continue");
        // Only the win screen has a coin display, with a text and its shadow under it.
        won.coinWin = Art("CoinWin", game.YouWinObject);
        won.coinWonTexts = new[] { Text("CoinsWon", won.coinWin), Text("CoinsWonShadow", won.coinWin) };
        // The lose screen gets an empty array rather than null.
        dead.coinWonTexts = new TextMesh[0];

        // The start deck label and the waiting text both start hidden, at y 30. The deck label
        // carries its shadow as a child.
        TextMesh deckLabel = Text("StartDeckLabel", table, "", 0, 30, 0, active: false);
        Text("DeckNumShadow", deckLabel.gameObject);
        game.startDeckLabel = deckLabel.gameObject;
        game.waitingForPlayers = Text("WaitingForPlayers", table, "Waiting for players...", 0, 30, 10, active: false).gameObject;

        // History panel and its row prefab.
        GameObject history = Button("History", table, -100, 40, 0, 80, 200);
        HistoryController historyController = Add<HistoryController>(history);
        GameObject entry = Obj("HistoryEntry");
        // Each history row has a card, a skull and two arrows.
        Art("Card", entry);
        Art("Skull", entry);
        Art("ArrowNext", entry);
        Art("ArrowTarget", entry);
        // Each row has two avatar groups. They use the same child names as the seat avatars,
        // Player_Name and Avatar_ImageHolder.
        foreach (string side in new[] { "Avatar_Me", "Avatar_Target" })
        {
            GameObject a = Obj(side, entry);
            Text("Player_Name", a);
            Art("Avatar_ImageHolder", a);
        }
        historyController.EntryPrefab = Prefab(entry);
        Button<HistoryButton>("HistoryButton", table, -110, 0, -50);

        // Chat: the head opens the phrase menu; one balloon a seat.
        ChatLibrary library = Add<ChatLibrary>(Obj("ChatLibrary", table));
        library.Hi = Phrases("Hi!", "Hello!");
        library.Nice = Phrases("Nice!", "Well played!");
        library.Thanks = Phrases("Thanks!");
        library.Sorry = Phrases("Sorry!");
        library.Ooops = Phrases("Ooops!");
        // The second rage entry has empty text and shows a texture at double size instead.
        library.Rage = Phrases("Grrr!", "");
        library.Rage[1].texture = Texture("Rage");
        library.Rage[1].scale = new Vector3(2, 2, 1);
        GameObject head = Button("ChatHead", table, -60, 0, -60);
        Animated(head);
        ChatBubbleController chat = Add<ChatBubbleController>(head);
        // The six phrase buttons get types 0 to 5 and sit 12 apart, from local x -60 for type 0 to
        // 0 for type 5, under the chat head at (-60, 0, -60).
        for (int type = 0; type < 6; type++) Button<ChatBubbleClick>("Phrase" + type, head, -60 + 12 * type, 0, 15).type = type;
        chat.playerBaloons = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Balloons take the seat's x, height 5 and 0.7 of the seat's z. Player1's balloon is
            // at (0, 5, -42), and the side seats' are at (±90, 5, 0). All start hidden.
            GameObject balloon = Art("Balloon" + (i + 1), table, seats[i, 0], 5, seats[i, 1] * 0.7f, active: false);
            Art("ChatImages", balloon);
            Text("Text", balloon);
            chat.playerBaloons[i] = balloon;
        }

        // isTutorial is the inverse of menus, so only the level 3 table gets a tutorial exit
        // button.
        Button<ExitGameButton>("ExitGameButton", table, 110, 0, 60).isTutorial = !menus;

        // Pop-ups: alert, question, NSFW and store coming soon.
        game.popups = new[] { Popup("AlertPopup", true, false), Popup("QuestionPopup", true, true), Popup("NSFWComingSoon", false, false), Popup("StoreComingSoon", false, false) };

        // Cameras: menus, book (animated), table; each the main camera while it is active.
        game.cameras = new GameObject[3];
        string[] cameraNames = { "MenuCamera", "BookCamera", "GameCamera" };
        for (int i = 0; i < 3; i++)
        {
            // All three cameras are top-level at (0, 100, 0) and all carry the MainCamera tag.
            // Only BookCamera, index 1, gets an Animator.
            GameObject cam = Obj(cameraNames[i], null, 0, 100, 0);
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            if (i == 1) Animated(cam);
            game.cameras[i] = cam;
        }

        // The connection screen is a 2000 by 2000 button at height 80. It starts shown only on the
        // menus level. Menus later parents the ads close button to it through
        // game.netConnectionScreen.
        GameObject net = Button("NetConnectionScreen", null, 0, 80, 0, 2000, 2000, active: menus);
        Text("iCloudSyncText", net);
        Add<ConnectionScreen>(net);
        game.netConnectionScreen = net;
        return game;
    }

    /// <summary>
    /// Each text gives one ChatInfo with unit scale, a 0.01 balloon scale and a SoundEffect whose
    /// clip is not set here. No texts gives an empty array.
    /// </summary>
    static ChatInfo[] Phrases(params string[] texts)
    {
        ChatInfo[] infos = new ChatInfo[texts.Length];
        for (int i = 0; i < texts.Length; i++)
            infos[i] = new ChatInfo { text = texts[i], scale = Vector3.one, baloonScale = new Vector3(0.01f, 0.01f, 0.01f), chatAudio = new SoundEffect() };
        return infos;
    }

    /// <summary>
    /// AlertPopup gets a text and an OK button at x -15. QuestionPopup gets a text, a yes button at
    /// -15 and a no button at 15 marked isNo. The two coming-soon popups get only the OK button.
    /// Only the prefab is returned.
    /// </summary>
    static GameObject Popup(string name, bool text, bool question)
    {
        GameObject popup = Art(name);
        if (text) Text("Text", popup);
        Button<PopupQuestionButton>(question ? "YesButton" : "OkButton", popup, -15, 0, 0);
        if (question) Button<PopupQuestionButton>("NoButton", popup, 15, 0, 0).isNo = true;
        return Prefab(popup);
    }

    static void Menus()
    {
        // The options object is made first so that Sounds can hand it to the SoundManager.
        GameObject optionsObject = Obj("OptionsMenu", null, 0, 60, 0);
        OptionsMenuController options = Add<OptionsMenuController>(optionsObject);
        Sounds(options);

        // Main menu.
        GameObject main = Obj("MainMenuPlate", null, 0, 40, 0);
        Animated(main);
        MainMenuController menu = Add<MainMenuController>(main);
        // The main menu has a single welcome clip, 2 seconds long.
        menu.welcomeAudios = new[] { Sound("Welcome", 2) };
        Button<PlayButton>("PlayButton", main, 0, 0, 20);
        Button<DeckButton>("DeckButton", main, 0, 0, 0);
        Button<MoreButton>("MoreButton", main, 0, 0, -20);
        Button<OptionsButton>("OptionsButton", main, 40, 0, 30);
        // The more-button highlight lies one unit above the more button's spot and starts hidden,
        // as does the bug report screen.
        menu.moreButtonHighlight = Art("MoreButtonHighlight", main, 0, 1, -20, active: false);
        GameObject gift = Obj("GiftBox", main, -40, 0, 30);
        Button<GiftControl>("Gift", gift);
        Button<iCloudSync>("iCloudSync", main, -40, 0, -30);
        menu.reportBugScreen = Obj("ReportBugScreen", main, active: false);

        // Options screen, opened from the main menu's options button.
        menu.optionsScreen = options;
        options.animController = Animated(optionsObject);
        // In soundText and musicText, index 0 is the off label, which starts hidden, and index 1
        // is the on label, which starts shown.
        options.soundText = new[] { Text("SoundOff", optionsObject, "Sound: off", active: false).gameObject, Text("SoundOn", optionsObject, "Sound: on").gameObject };
        options.musicText = new[] { Text("MusicOff", optionsObject, "Music: off", active: false).gameObject, Text("MusicOn", optionsObject, "Music: on").gameObject };
        Button<OptionsToggleButton>("SoundToggle", optionsObject, 0, 0, 10);
        // Both toggles share one class; isMusic picks the music toggle, and the sound toggle keeps
        // the field at its default.
        Button<OptionsToggleButton>("MusicToggle", optionsObject, 0, 0, -10).isMusic = true;
        Button<OptionsCloseButton>("OptionsClose", optionsObject, 30, 0, 30);
        // The loading screen is top-level at height 90, so it stays visible when the options
        // object is hidden.
        options.loadingScreen = Text("LoadingScreen", null, "Loading...", 0, 90, 0, active: false).gameObject;
        // Options is hidden last, after its Animator and children exist. Everything under it then
        // starts inactive in the hierarchy, while Sounds and the main menu already hold the
        // reference.
        optionsObject.SetActive(false);

        // More games screen: its buttons are made from the list the web folder answers.
        GameObject more = Obj("MoreGamesScreen", null, 0, 60, 0);
        MoreGamesScreen moreScreen = Add<MoreGamesScreen>(more);
        moreScreen.buttonContainer = Button("ButtonContainer", more, 0, -9.679108f, 0, 100, 100);
        Add<MoreGamesScroller>(moreScreen.buttonContainer);
        // The game button template is top-level, 60 by 3, with a title, a description and an
        // image. Only its prefab is kept.
        GameObject moreButton = Button("MoreGameButton", null, 0, 0, 0, 60, 3);
        Add<MoreGamesButton>(moreButton);
        Text("GameTitle", moreButton);
        Text("Description", moreButton);
        Art("MoreImage", moreButton);
        moreScreen.buttonPrefab = Prefab(moreButton);
        // The close button is handed the screen object itself, which the main menu also holds.
        Button<MoreGamesCloseButton>("MoreGamesClose", more, 50, 1, 50).moreGamesScreen = more;
        menu.moreGamesScreen = more;

        // Book: three tabs of card pages.
        GameObject book = Obj("Book", null, 0, 20, 0);
        Animated(book);
        BookController bookController = Add<BookController>(book);
        bookController.pageText = Text("PageText", book, "", 0, 0, -40);
        // The paper page gets a SkinnedMeshRenderer rather than the plain renderer Art adds.
        bookController.PaperMesh = Add<SkinnedMeshRenderer>(Obj("Paper", book));
        bookController.tabObjects = new GameObject[3];
        for (int t = 0; t < 3; t++)
        {
            // Tabs step down from z 30 by 15 each, to 15 and then 0. Only the first tab is shifted
            // to x 5.
            bookController.tabObjects[t] = Obj("Tab" + (t + 1), book, t == 0 ? 5 : 0, 0, 30 - 15 * t);
            Button<BookTabButton>("TabButton", bookController.tabObjects[t]).tabId = t;
        }
        bookController.cardPositions = new List<GameObject>();
        // Six card slots run from x -40 to 40 in steps of 16, one unit up. That matches the
        // largest page, which has six cards.
        for (int i = 0; i < 6; i++) bookController.cardPositions.Add(Obj("CardPosition" + (i + 1), book, -40 + 16 * i, 1, 10));
        string[][] pages = {
            new[] { "Attack", "Defuse", "Skip", "Future", "Shuffle", "Explosion" }, new[] { "DrawCard", "Coin" },
            new[] { "Burn", "Trap", "Steal" }, new[] { "Duplicate", "MassAttack", "Return" },
            new[] { "MassBurn", "GoldSkip", "Clone", "Bomb" },
        };
        // Tab 0 shows pages 0 and 1, the six basic cards then DrawCard and Coin. Tab 1 shows pages
        // 2 and 3. Tab 2 shows page 4 alone.
        int[][] tabPages = { new[] { 0, 1 }, new[] { 2, 3 }, new[] { 4 } };
        bookController.tabCards = new List<BookTab>();
        foreach (int[] tabPageIds in tabPages)
        {
            BookTab tab = new BookTab { pages = new BookPage[tabPageIds.Length] };
            for (int p = 0; p < tabPageIds.Length; p++)
            {
                string[] names = pages[tabPageIds[p]];
                tab.pages[p] = new BookPage { cards = new GameObject[names.Length] };
                // Book card prefabs take a Book prefix, so Attack becomes BookAttack. They are
                // separate from the deck's Attack_0 to Attack_2.
                for (int c = 0; c < names.Length; c++) tab.pages[p].cards[c] = CardPrefab("Book" + names[c]);
            }
            bookController.tabCards.Add(tab);
        }
        Button<BookBackButton>("BookBackButton", book, -50, 0, -40);
        Button<BookNextPageButton>("BookNextPage", book, 50, 0, -40);
        // Next and previous page share a class; isBack marks the previous button.
        Button<BookNextPageButton>("BookPreviousPage", book, 30, 0, -40).isBack = true;
        Obj("DeckBook", book, 0, 0, 0);
        menu.bookGameObject = book;

        // Deck menu.
        GameObject deckMenu = Obj("DeckMenu", null, 0, 40, 0);
        Animated(deckMenu);
        // The deck menu's controller gets no references here; it has only its three buttons as
        // children.
        Add<DeckMenuController>(deckMenu);
        Button<BasicDeckButton>("BasicDeckButton", deckMenu, -20, 0, 0);
        Button<NSFWDeckButton>("NSFWDeckButton", deckMenu, 20, 0, 0);
        Button<DeckMenuBackButton>("DeckMenuBackButton", deckMenu, -50, 0, -40);

        // Play menu: the deck choice, the play button and the coin shop.
        GameObject playMenu = Obj("PlayMenu", null, 0, 40, 0);
        PlayMenuController play = Add<PlayMenuController>(playMenu);
        GameObject plate = Obj("PlayMenu_New", playMenu);
        Animated(plate);
        CoinLabel(plate);
        play.deckCardImages = new GameObject[5];
        play.deckBought = new GameObject[5];
        play.deckNotBought = new GameObject[5];
        play.deckCoins = new TextMesh[5];
        for (int i = 0; i < 5; i++)
        {
            // The five deck choices sit 20 apart, from x -40 to 40, with deckId 0 to 4.
            Button<ChooseDeckButton>("DeckChoice" + (i + 1), plate, -40 + 20 * i, 0, 20).deckId = i;
            play.deckCardImages[i] = Art("DeckImage" + (i + 1), plate, 0, 0, 0);
            play.deckBought[i] = Art("DeckBought" + (i + 1), plate, 0, 1, 0);
            play.deckNotBought[i] = Art("DeckNotBought" + (i + 1), plate, 0, 1, 0);
            // The price label comes from PlayMenuController.deckPrices, which must hold at least
            // five entries.
            play.deckCoins[i] = Text("DeckPrice" + (i + 1), plate, PlayMenuController.deckPrices[i].ToString(), -40 + 20 * i, 0, 25);
        }
        // DeckGlow goes under DeckChoice1, found by name. That choice must already exist, so this
        // runs after the loop.
        play.deckGlow = Art("DeckGlow", plate.transform.Find("DeckChoice1").gameObject);
        play.playGlow = Art("PlayGlow", plate);
        // glowPositions is an empty array, not null.
        play.glowPositions = new Vector3[0];
        Button<PlayDeckButton>("PlayDeckButton", plate, 0, 0, -30);
        Button<PlayMenuBackButton>("PlayMenuBackButton", plate, -50, 0, -40);
        Button<MoreCoinsButton>("MoreCoinsButton", plate, 50, 0, 40);
        Button<PlayMenuCardClick>("DeckCard", plate, 30, 0, 0);
        play.typeIconSelector = Art("TypeIconSelector", plate);
        play.typeIconTexture = Art("TypeIcon", plate).GetComponent<MeshRenderer>();
        // 1 VS 1 starts as the shown and current type text, and Free for all starts hidden.
        GameObject[] typeTexts = { Text("Type1VS1", plate, "1 VS 1").gameObject, Text("TypeFFA", plate, "Free for all", active: false).gameObject };
        play.curSelectedText = typeTexts[0];
        for (int i = 0; i < 2; i++)
        {
            // The two type selectors sit at x 30 and 40. Each pairs its text with an icon texture,
            // TypeIcon1 or TypeIcon2.
            PlayMenuTypeSelector selector = Button<PlayMenuTypeSelector>("TypeSelector" + (i + 1), plate, 30 + 10 * i, 0, -20);
            selector.typeText = typeTexts[i];
            selector.iconTexture = Texture("TypeIcon" + (i + 1));
        }

        GameObject coinMenu = Obj("MoreCoinsMenu", null, 0, 40, 0);
        Animated(coinMenu);
        CoinLabel(coinMenu);
        MoreCoinsController coins = Add<MoreCoinsController>(coinMenu);
        // The price text and its shadow start with the same string.
        coins.priceTag = new[] { Text("Price", coinMenu, "$0.99"), Text("PriceShadow", coinMenu, "$0.99") };
        coins.buttonGlows = new GameObject[7];
        coins.coinBags = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            // Seven packs, 0 to 6, sit 20 apart from x -60 to 60.
            Button<CoinPackButton>("Pack" + (i + 1), coinMenu, -60 + 20 * i, 0, 10).pack = i;
            // Only the first pack's glow and coin bag start shown.
            coins.buttonGlows[i] = Art("PackGlow" + (i + 1), coinMenu, -60 + 20 * i, 1, 10, active: i == 0);
            coins.coinBags[i] = Art("CoinBag" + (i + 1), coinMenu, 0, 1, -10, active: i == 0);
        }
        // BuyButton shares CoinPackButton with the packs; isBuy tells it apart.
        Button<CoinPackButton>("BuyButton", coinMenu, 0, 0, -30).isBuy = true;
        Button<CoinMenuBackButton>("CoinMenuBackButton", coinMenu, -50, 0, -40);

        // The table and the game controller come after the menus, so that the menus' Start has
        // run when the controller's Start opens one.
        GameController game = Table(Obj("GameController"), true);

        // Daily bonus, rate box, ads and the log viewer.
        GameObject bonus = Button("DailyBonus", null, 60, 40, 40, active: true);
        Add<DailyBonusScreen>(bonus);
        game.DailyBonusObject = bonus;
        game.DailyBonusTimer = new[] { Text("DailyBonusTimer", bonus), Text("DailyBonusTimerShadow", bonus) };
        game.DailyBonusCollect = Art("DailyBonusCollect", bonus, active: false);
        game.rateNowBox = Button("RateNowBox", null, 0, 70, 0, 100, 60, active: false);
        Add<RateBoxController>(game.rateNowBox);
        GameAds ads = Add<GameAds>(Obj("GameAds"));
        // The ads close button hangs under the connection screen, so it is made after Table has
        // built that screen.
        ads.closeButton = Button("UpdateCloseButton", game.netConnectionScreen, 40, 1, 40, active: false);
        Add<UpdateCloseButton>(ads.closeButton);
        GameObject reporter = Obj("Reporter");
        Add<Reporter>(reporter);
        Add<ReporterGUI>(reporter);
    }

    static void CoinLabel(GameObject plate)
    {
        // The coin count sits at (40, 0, 30) on the given plate. Its shadow is a child at the
        // label's own origin, so both move together.
        TextMesh label = Text("Coins_Num", plate, "0", 40, 0, 30);
        Text("Coins_NumShadow", label.gameObject, "0");
    }

    static void Tutorial()
    {
        // The GameController object is made before Table fills it, just as in the menus level.
        GameObject gc = Obj("GameController");
        // Level 3 has no options menu, so the SoundManager's optionsMenu stays null.
        Sounds(null);
        Table(gc, false);
        // The tutorial menu and stage scripts are built after the table, which already received
        // the stage decks through Tutorials.Decks.
        Tutorials.Build();
    }
}
