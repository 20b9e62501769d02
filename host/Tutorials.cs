// The tutorial's Inspector data (level 3): the menu with its three stage circles, the stage
// scripts with their pop-ups, texts, voice clips and the opponent's chat bubbles (placeholders),
// and the draw order of each stage's deck.
using UnityEngine;
using static Scene;

public static class Tutorials
{
    /// <summary>
    /// Each stage's deck, top first, by 1-based card id (CardType + 1): what each player is dealt,
    /// draws, plays, steals and sees at every step of its script.
    /// </summary>
    public static void Decks(Deck deck)
    {
        // Stage 1: a defuse to the player and an attack to the opponent; the player draws a skip,
        // then an explosion (defused by the script), then see the future; the opponent draws a
        // shuffle and a coin, attacks, and dies on the explosion the player skipped.
        deck.tutorialGameDeck = new[] { 2, 1, 3, 5, 6, 15, 4, 6, 1, 3, 5, 15 };
        // Stage 2: the opponent is dealt a defuse (the card the player's return sends back) and
        // a see the future (the card the player's copy clones); the player is dealt an attack
        // and a defuse and draws the copy, the return, a shuffle (which drops the explosion and
        // the attack that see the future showed) and a skip; the opponent draws a coin, its
        // attack and two skips, and the explosion the player skips.
        deck.tutorial2GameDeck = new[] { 2, 1, 4, 2, 15, 17, 1, 16, 3, 3, 5, 6, 1, 3, 6, 6, 15, 15 };
        // Stage 3: the player is dealt an attack, a skip and a shuffle, draws a steal (taking the
        // opponent's see the future), a trap (which turns the opponent's steal back) and a
        // defuse; after the player's attack the opponent draws a coin and then the explosion.
        deck.tutorial3GameDeck = new[] { 1, 9, 3, 15, 5, 4, 9, 3, 8, 5, 2, 15, 6, 3, 1, 5 };
    }

    public static void Build()
    {
        GameObject menuObject = Obj("TutorialMenu", null, 0, 40, 0);
        TutorialMenuController menu = Add<TutorialMenuController>(menuObject);
        menu.tutorialPlate = Animated(Obj("TutorialPlate", menuObject));
        menu.circleRotate = Sound("CircleRotate");
        menu.circleX = Sound("CircleX");
        menu.rewardScreen = Button("RewardScreen", null, 0, 70, 0, 400, 300, active: false);
        Add<TutorialRewardScreen>(menu.rewardScreen);
        for (int i = 1; i <= 3; i++) Button<TutorialPlayButton>("Stage" + i, menu.tutorialPlate.gameObject, -40 + 40 * (i - 1), 0, 0).stageId = i;
        Button<TutorialBackButton>("TutorialBackButton", menuObject, -50, 0, -40);

        GameObject tutorial = Obj("Tutorial", null, 0, 30, 0);
        TutorialStage1 stage1 = Add<TutorialStage1>(tutorial);
        TutorialStage2 stage2 = Add<TutorialStage2>(tutorial);
        TutorialStage3 stage3 = Add<TutorialStage3>(tutorial);
        GameObject mask = Button("Mask", tutorial, 0, 20.5f, 0, 2000, 2000, active: false);
        Add<TutorialIngameButton>(mask).isScreen = true;
        GameObject button = Button<TutorialIngameButton>("TutorialButton", tutorial, active: false).gameObject;
        GameObject handTap = Art("PopupHandTap", tutorial, active: false);
        GameObject hand = Art("PopupHand", tutorial, active: false);
        GameObject window = Art("PopupWindow", tutorial, active: false);
        Animated(window);
        Text("TutorialText", window);
        GameObject arrow = Art("PopupArrow", tutorial, active: false);

        stage1.mask = stage2.mask = stage3.mask = mask;
        stage1.button = stage2.button = stage3.button = button;
        stage1.popupHandTap = stage2.popupHandTap = stage3.popupHandTap = handTap;
        stage1.popupHand = stage2.popupHand = stage3.popupHand = hand;
        stage1.popupWindow = stage2.popupWindow = stage3.popupWindow = window;
        stage1.popupArrow = stage2.popupArrow = stage3.popupArrow = arrow;
        stage1.playerAvatar = stage2.playerAvatar = stage3.playerAvatar = Texture("PlayerAvatar");
        stage1.enemyAvatar = stage2.enemyAvatar = stage3.enemyAvatar = Texture("EnemyAvatar");

        Stage(1, 14, 5, tutorial, out stage1.tutorialTexts, out stage1.tutorialAudios, out stage1.enemyChats, out stage1.chatAudios, out stage1.chatBaloonScales);
        Stage(2, 17, 10, tutorial, out stage2.tutorialTexts, out stage2.tutorialAudios, out stage2.enemyChats, out stage2.chatAudios, out stage2.chatBaloonScales);
        Stage(3, 5, 14, tutorial, out stage3.tutorialTexts, out stage3.tutorialAudios, out stage3.enemyChats, out stage3.chatAudios, out stage3.chatBaloonScales);
    }

    static void Stage(int stage, int texts, int chats, GameObject parent, out string[] tutorialTexts, out SoundEffect[] audios,
        out GameObject[] enemyChats, out SoundEffect[] chatAudios, out Vector3[] scales)
    {
        tutorialTexts = new string[texts];
        audios = new SoundEffect[texts];
        for (int i = 0; i < texts; i++)
        {
            tutorialTexts[i] = "Stage " + stage + " step " + (i + 1);
            audios[i] = Sound("Stage" + stage + "Voice" + (i + 1), 1);
        }
        enemyChats = new GameObject[chats];
        chatAudios = new SoundEffect[chats];
        scales = new Vector3[chats];
        for (int i = 0; i < chats; i++)
        {
            enemyChats[i] = Art("Stage" + stage + "Chat" + (i + 1), parent, 0, 5, 40, active: false);
            chatAudios[i] = Sound("Stage" + stage + "ChatVoice" + (i + 1), 1);
            scales[i] = new Vector3(0.01f, 0.01f, 0.01f);
        }
    }
}
