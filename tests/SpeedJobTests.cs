/*
 * Trial-mode test of the Speed entry. Left and right step through fixed speeds and set the music
 * pitch, and the lowest step pauses both music and avatars. In the trial, going past 100% raises
 * the buy screen and leaves the speed at 100%. X switches the entry to frame step, and A on it
 * returns to dancing at normal speed.
 */
namespace Tests;

public class SpeedJobTests
{
    [Fact]
    public void SpeedStepsThroughTheCannedSpeedsPausesAtZeroAndTheTrialCapsItAbove100()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        // Four DPadUp presses from the first entry wrap to Speed.
        game.Type("Start", "DPadUp", "DPadUp", "DPadUp", "DPadUp");
        game.WaitFor("Slow down or speed up the animation");

        game.Type("DPadLeft");
        game.WaitFor("sound: Pitch = 0.75");
        game.WaitFor("Speed: < 75% >");
        // The speeds go down in 25-point steps: 75%, then 50% and 25%, and one more step gives
        // Paused.
        game.Type("DPadLeft", "DPadLeft");
        game.WaitFor("sound: Pitch = 0.5");
        game.WaitFor("Speed: < 25% >");
        game.Type("DPadLeft");
        game.WaitFor("sound: pause Groove");
        game.WaitForFrame(frame => frame.Contains("Speed: < Paused >") && frame.Contains("avatars: 4 drawn, 0 moving"), "the avatars paused");

        game.Type("DPadRight");
        game.WaitFor("sound: resume Groove");
        game.WaitForFrame(frame => frame.Contains("Speed: < 25% >") && frame.Contains("avatars: 4 drawn, 4 moving"), "the avatars dancing slowly");
        // Three right from 25% reach 100%. One more is refused in the trial with the buy screen.
        game.Type("DPadRight", "DPadRight", "DPadRight");
        game.WaitFor("Speed: < 100% >");
        game.Type("DPadRight");
        game.WaitFor("Purchase The Full Version");
        game.Type("B");
        game.WaitForFrame(frame => frame.Contains("Speed: < 100% >") && !frame.Contains("Purchase The Full Version"), "the speed kept at 100%");

        // A on the speed entry leaves frame-step
        game.Type("X");
        game.WaitFor("Speed: < Frame Step >");
        game.Type("A");
        game.WaitForFrame(frame => frame.Contains("Speed: < 100% >") && frame.Contains("avatars: 4 drawn, 4 moving"), "dancing at 100% again");
    }
}
