/*
 * A click sends TutorialScreenClicked or TutorialButtonClicked to this object and its parents,
 * chosen by isScreen.
 */
using UnityEngine; 

public class TutorialIngameButton : MonoBehaviour
{
    public bool isScreen;

    void OnMouseUpAsButton() 
    {
        if (isScreen)
        {
            SendMessageUpwards("TutorialScreenClicked");
        }
        else 
        {
            SendMessageUpwards("TutorialButtonClicked");
        }
    }
}
