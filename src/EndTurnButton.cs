/*
 * Ends the turn on click, only on the local player's turn and outside a turn switch.
 */
using UnityEngine;

public class EndTurnButton : MonoBehaviour
{
	void OnMouseUpAsButton()
	{
		if (!GameController.switchingTurns && GameController.instance.currentTurn == GameController.instance.playerId)
		{
		    GameController.instance.NextTurn();
            GetComponent<Collider>().enabled = false;
		}
	}
}
