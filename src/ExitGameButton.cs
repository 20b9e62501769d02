/*
 * Asks for confirmation before leaving a match. In a tutorial, confirming loads scene index 2. In
 * a game it asks a surrender question with a sound, and confirming removes the local player.
 */
using UnityEngine;

public class ExitGameButton : MonoBehaviour
{
    public static ExitGameButton instance;
    public bool isTutorial;
    public string textToShow = "Surrender?";

    void Awake()
    {
        instance = this;
    }

	void OnMouseUpAsButton()
	{
        if (isTutorial)
        {
            PopUps.ShowQuestion(textToShow, BackToMainScene);
        }
        else
        {
            PopUps.ShowQuestion(textToShow, QuitGame);
            SoundManager.PlaySound(SoundManager.instance.surrenderQuestion, 1f);
        }
	}

    void QuitGame(object info = null)
    {
        // A player who is already out skips removal and goes straight to the game-over screen.
        if (!GameController.instance.players[GameController.instance.playerId].isDead)
        {
            GameController.instance.players[GameController.instance.playerId].RemovePlayer("quit");
        }
        else
        {
            GameController.instance.ShowGameOver();
        }
    }

    void BackToMainScene(object info = null)
    {
        Application.LoadLevel(2);
    }
}
