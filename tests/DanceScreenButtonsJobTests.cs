/*
 * Checks the dance screen's buttons in one process run. X toggles frame stepping, where each
 * shoulder button steps the avatars once, and Y hides the menu while the dancing goes on. The
 * right stick enters auto-orbit, and Back leads past the trial's Buy screen to the Exit menu.
 */
namespace Tests;

public class DanceScreenButtonsJobTests
{
    [Fact]
    public void XStepsFramesYHidesTheMenuTheRightStickTogglesAutoOrbitAndBackOpensExit()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        game.Type("Start");
        game.WaitFor("Freestyle With Player Avatars");

        game.Type("X");
        List<string> stepping = game.WaitForFrame(frame => frame.Contains("Speed: < Frame Step >") && frame.Contains("avatars: 4 drawn, 0 moving"), "frame-step holding still");
        Assert.Contains("Previous Frame", stepping);
        Assert.Contains("Next Frame", stepping);
        // Seeing the avatars move and then stand still again shows a single step, not resumed
        // dancing.
        game.Type("RightShoulder");
        game.WaitFor("avatars: 4 drawn, 4 moving");
        game.WaitFor("avatars: 4 drawn, 0 moving");
        game.Type("LeftShoulder");
        game.WaitFor("avatars: 4 drawn, 4 moving");
        game.WaitFor("avatars: 4 drawn, 0 moving");
        game.Type("X");
        game.WaitForFrame(frame => frame.Contains("Speed: < 100% >") && frame.Contains("avatars: 4 drawn, 4 moving"), "dancing again");

        game.Type("Y");
        // The avatars must keep moving, so hiding the menu does not pause the dance.
        game.WaitForFrame(frame => !frame.Contains("Music And Dances") && frame.Contains("avatars: 4 drawn, 4 moving"), "the menu hidden");
        game.Type("A");
        game.WaitFor("Music And Dances");

        game.Type("RightStick");
        game.WaitFor("Auto-Orbit Camera");
        game.Type("RightThumbstickLeft", "LeftTrigger", "RightStick");
        game.WaitFor("Exit Auto-Orbit");

        game.Type("Back");
        game.WaitFor("sound: play MenuBack");
        game.WaitFor("Purchase The Full Version");
        game.Type("B");
        List<string> exit = game.WaitForFrame("Exit To Dashboard");
        Assert.Contains("Resume Dancing", exit);
    }
}
