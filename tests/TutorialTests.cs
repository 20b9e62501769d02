/*
 * Tests the tutorial by running its stage scripts through the host against a save whose cloud file
 * holds a stored tutorial stage, then checking the printed output. Play ties the steps together:
 * it seeds the save, loads the stage script from the test output directory, runs it with any extra
 * commands, requires an explosion card to have been played, and returns the save's cloud text
 * followed by the output.
 */
using System;
using System.IO;
using Xunit;

/// <summary>The tutorial (level 3), played as its scripts lead a user.</summary>
public class TutorialTests
{
    static string Play(int stage, string stored, string after = "")
    {
        string save = HostRun.Save(("cloud.txt", "tutorialStage=" + stored + "\n"));
        string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tutorial", "stage" + stage + ".txt"));
        // Extra commands are appended straight after the script text, so callers begin them with a
        // newline.
        string output = HostRun.Run(save, script + after);
        Assert.Contains("PLAY CARD: EXPLOSION", output);
        // The cloud text comes first, so StartsWith can check the stored stage.
        return HostRun.Cloud(save) + output;
    }

    [Fact]
    public void MenuCirclesFollowTheStoredStageAndALockedStageDoesNotStart()
    {
        string output = HostRun.Run(HostRun.Save(("cloud.txt", "tutorialStage=1\n")), "wait 4; show TutorialPlate; click Stage3; wait 2; show Tutorial; click TutorialBackButton; wait 1; show TutorialMenu");
        Assert.Contains("char1=2, char2=1", output);
        // With stage 1 stored, Stage3 is disabled, so clicking it leaves TutorialMenu active.
        Assert.Contains("TutorialStage3 enabled False", output);
        Assert.Contains("TutorialMenu active True", output);

        string done = Play(3, "2", "\nshow TutorialPlate; click TutorialBackButton; wait 3; show MainMenuPlate");
        Assert.Contains("char1=2, char2=2, char3=2", done);
        Assert.Contains("MainMenuPlate active True", done);
    }

    [Fact]
    public void StageOnePlaysThroughDrawExplosionDefuseFutureAndSkip()
    {
        string output = Play(1, "0");
        Assert.StartsWith("tutorialStage=1", output);
        Assert.Contains("PLAY CARD: FUTURE", output);
        Assert.Contains("PLAY CARD: SKIP", output);
        Assert.Contains("Recieve Command: AttackPlayer:0", output);
    }

    [Fact]
    public void StageTwoPlaysThroughCopyAttackReturnFutureShuffleAndTheSkipDecision()
    {
        string output = Play(2, "1");
        Assert.StartsWith("tutorialStage=2", output);
        Assert.Contains("PLAY CARD: CLONE_CARD", output);
        Assert.Contains("PLAY CARD: RETURN_CARD", output);
        Assert.Contains("PLAY CARD: SHUFFLE", output);
    }

    [Fact]
    public void StageThreePlaysThroughStealAndTrapToTheRewardAndTheMainMenu()
    {
        string output = Play(3, "2", "\nshow RewardScreen; click RewardScreen; wait 3; show MainMenuPlate; show Coins_Num");
        // Finishing stage 3 from a stored 2 stores 4, not 3.
        Assert.StartsWith("tutorialStage=4", output);
        Assert.Contains("PLAY CARD: TRAP", output);
        Assert.Contains("RewardScreen active True", output);
        Assert.Contains("MainMenuPlate active True", output);
        Assert.Contains("text \"20\"", output);
    }

    [Fact]
    public void ReplayingAnEarlierStageNeverLowersTheProgress()
    {
        // Playing stage 1 with 2 stored still leaves 2.
        Assert.StartsWith("tutorialStage=2", Play(1, "2"));
    }
}
