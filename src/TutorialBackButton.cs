/*
 * A click loads scene 2 only once char3 on the tutorial plate is 2.
 */
using UnityEngine; 

public class TutorialBackButton : MonoBehaviour
{
    void OnMouseUpAsButton() 
    {
        if (TutorialMenuController.instance.tutorialPlate.GetInteger("char3")==2)
        {
            Application.LoadLevel(2);
        }
    }
}
