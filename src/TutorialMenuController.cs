/*
 * Drives the tutorial menu. StartTutorial starts a stage, gated by the highest finished stage
 * stored in JCloudData under tutorialStage. FinishChapter raises that stored value. RefreshButtons
 * rebuilds the menu from it, setting the char1 to char3 animator integers on tutorialPlate to 1 or
 * 2 through timed DelayedCall callbacks with sounds. Two flags block new starts while a stage is
 * launching or while the final reward screen is pending.
 */
using UnityEngine; 

public class TutorialMenuController : MonoBehaviour
{
    public static TutorialMenuController instance;

    /// <summary>
    /// Set to the stage last started; FinishChapter reads it as the stage just completed.
    /// </summary>
    public static int curStage;

    public Animator tutorialPlate;
    public GameObject rewardScreen;

    public SoundEffect circleRotate;
    public SoundEffect circleX;

    /// <summary>
    /// showingEnd blocks StartTutorial from the first finish of stage 3 until the reward screen
    /// appears. tutorialStarting blocks repeated starts until RefreshButtons clears it.
    /// </summary>
    bool showingEnd = false;
    bool tutorialStarting = false;

    void Awake() 
    {
        instance = this;
    }

    void Start() 
    {
        RefreshButtons(true);

        SoundManager.PlaySound(SoundManager.instance.menuSlide, 1, 0.4f);
        SoundManager.PlaySound(SoundManager.instance.bottomButtonEffect, 1, 0.7f);
    }

    public void StartTutorial(int which) 
    {
        // A stage opens only when the one before it is stored as done. With tutorialStage 0, stage
        // 1 passes (0 > 0 is false) but stage 2 is rejected (1 > 0).
        if ((tutorialStarting) || (showingEnd) || (which-1>JCloudData.GetInt("tutorialStage", 0)))
        {
            return;
        }

        tutorialStarting = true; 
        curStage = which;

        GameController.instance.StartTutorialGame(which);



        // All three stage scripts are disabled first, so at most one ends up enabled. A value
        // outside 1 to 3 leaves all of them off.
        TutorialStage1.instance.enabled=false;
        TutorialStage2.instance.enabled = false;
        TutorialStage3.instance.enabled = false;

        switch (which) 
        {
            case 1: 
            {
                TutorialStage1.instance.enabled = true;
                break;
            }
            case 2:
            {
                TutorialStage2.instance.enabled = true;
                break;
            }
            case 3:
            {
                TutorialStage3.instance.enabled = true;
                break;
            }
        }
    }

    void RefreshButtons(bool startup) 
    {
        // Clearing the flag here lets StartTutorial accept a stage again after a chapter ends.
        tutorialStarting = false;

        // This local hides the static curStage and holds the stored progress, not the stage being
        // played.
        int curStage = JCloudData.GetInt("tutorialStage", 0);
        // With no progress, only char1 rises to 1. At startup this waits one second; after a
        // chapter it happens at once.
        if (curStage == 0) 
        {
            if (startup) 
            {
                if (tutorialPlate.GetInteger("char1")<1)
                {

                    DelayedCall.call(1.0f, delegate(object var) 
                    {
                        tutorialPlate.SetInteger("char1", 1);
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                    }, null);
                }
            }
            else 
            {
                if (tutorialPlate.GetInteger("char1")<1)
                {
                    tutorialPlate.SetInteger("char1", 1);
                    SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                }
            }
        }
        else 
        {
            if (curStage == 1)
            {
                // Each callback plays the rotate sound if the value is below 1 and the X sound if
                // it is below 2, then sets the value to 2. From 1 only the X sound plays; from 2
                // none does. The next character then rises only to 1.
                DelayedCall.call(0.5f, delegate(object var) 
                {
                    Debug.Log ("char1 "+tutorialPlate.GetInteger("char1"));
                    if (tutorialPlate.GetInteger("char1")<1)
                    {
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                    }
                    if (tutorialPlate.GetInteger("char1")<2)
                    {
                        SoundManager.PlaySound(circleX, 1.0f, 0.6f);
                    }
                    tutorialPlate.SetInteger("char1", 2);
                }, null);
                DelayedCall.call(2.0f, delegate(object var) 
                {
                    if (tutorialPlate.GetInteger("char2")<1)
                    {
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                        tutorialPlate.SetInteger("char2", 1);
                    }
                }, null);
            }
            else if (curStage == 2)
            {
                DelayedCall.call(0.5f, delegate(object var) 
                {
                    Debug.Log ("char1 "+tutorialPlate.GetInteger("char1"));
                    if (tutorialPlate.GetInteger("char1")<1)
                    {
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                    }
                    if (tutorialPlate.GetInteger("char1")<2)
                    {
                        SoundManager.PlaySound(circleX, 1.0f, 0.6f);
                    }
                    tutorialPlate.SetInteger("char1", 2);
                }, null);
                DelayedCall.call(1.0f, delegate(object var) 
                {
                    Debug.Log ("char2 "+tutorialPlate.GetInteger("char2"));
                    if (tutorialPlate.GetInteger("char2")<1)
                    {
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                    }
                    if (tutorialPlate.GetInteger("char2")<2)
                    {
                        SoundManager.PlaySound(circleX, 1.0f, 0.6f);
                    }
                    tutorialPlate.SetInteger("char2", 2);
                }, null);
                DelayedCall.call(2.0f, delegate(object var) 
                {
                    if (tutorialPlate.GetInteger("char3")<1)
                    {
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                        tutorialPlate.SetInteger("char3", 1);
                    }
                }, null);
            }
            else 
            {
                // Any other stored value, such as 3, sets all three to 2, spaced 0.5 seconds
                // apart. char3 reaching 2 is what TutorialBackButton checks.
                DelayedCall.call(0.5f, delegate(object var) 
                {
                    Debug.Log ("char1 "+tutorialPlate.GetInteger("char1"));
                    if (tutorialPlate.GetInteger("char1")<1)
                    {
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                    }
                    if (tutorialPlate.GetInteger("char1")<2)
                    {
                        SoundManager.PlaySound(circleX, 1.0f, 0.6f);
                    }
                    tutorialPlate.SetInteger("char1", 2);
                }, null);
                DelayedCall.call(1.0f, delegate(object var) 
                {
                    Debug.Log ("char2 "+tutorialPlate.GetInteger("char2"));
                    if (tutorialPlate.GetInteger("char2")<1)
                    {
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                    }
                    if (tutorialPlate.GetInteger("char2")<2)
                    {
                        SoundManager.PlaySound(circleX, 1.0f, 0.6f);
                    }
                    tutorialPlate.SetInteger("char2", 2);
                }, null);
                DelayedCall.call(1.5f, delegate(object var) 
                {
                    Debug.Log ("char3 "+tutorialPlate.GetInteger("char3"));
                    if (tutorialPlate.GetInteger("char3")<1)
                    {
                        SoundManager.PlaySound(circleRotate, 1.0f, 0.0f);
                    }
                    if (tutorialPlate.GetInteger("char3")<2)
                    {
                        SoundManager.PlaySound(circleX, 1.0f, 0.6f);
                    }
                    tutorialPlate.SetInteger("char3", 2);
                }, null);
            }
        }
    }

    /// <summary>
    /// Progress only rises. Replaying an earlier stage keeps the stored value and skips the save.
    /// The first finish of stage 3 sets showingEnd and shows the reward screen 2.5 seconds later.
    /// RefreshButtons runs in every case.
    /// </summary>
    public void FinishChapter() 
    {
        int justFinished = curStage;
        
        int curStored = JCloudData.GetInt("tutorialStage", 0);

        if (justFinished>curStored)
        {
            JCloudData.SetInt("tutorialStage", justFinished);
            JCloudData.Save();

            GPGSController.SaveGameData();

            if (justFinished == 3) 
            {
                //Last tutorial!
                showingEnd = true;
                DelayedCall.call(2.5f, delegate(object var) 
                {
                    rewardScreen.SetActive(true);
                    SoundManager.PlaySound(SoundManager.instance.dailyBonusBag, 0.0f, 0.2f);
                    showingEnd = false;
                }, null);
            }
        }

        RefreshButtons(false);
    }
}
