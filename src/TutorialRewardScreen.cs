/*
 * A click on the reward screen loads scene 2.
 */
using UnityEngine; 

public class TutorialRewardScreen : MonoBehaviour
{
    void OnMouseUpAsButton() 
    {
        Application.LoadLevel(2);
    }
}
