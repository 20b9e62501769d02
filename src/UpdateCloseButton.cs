/*
 * Clicking this collider resumes the game controller's asset loading.
 */
using UnityEngine;

public class UpdateCloseButton : MonoBehaviour
{
	void OnMouseUpAsButton()
	{
		GameController.instance.ContinueLoadingAssets();
	}
}
