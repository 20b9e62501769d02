/*
 * A click asks TutorialMenuController to start stageId, which it may refuse.
 */
using UnityEngine; 

public class TutorialPlayButton : MonoBehaviour
{

    public int stageId;

    void OnMouseUpAsButton() 
    {
        TutorialMenuController.instance.StartTutorial(stageId);
    }
}
