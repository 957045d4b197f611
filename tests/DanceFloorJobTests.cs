/*
 * Runs the game twice on one storage folder. The first run takes the next dance floor and sees its
 * colored alternating lights in the lighting settings. The second run starts from that saved floor
 * and gets the next one, which has normal lights.
 */
namespace Tests;

public class DanceFloorJobTests
{
    [Fact]
    public void TheNextFloorIsTakenAndSavedAndTheProbeFloorTurnsTheLightsColored()
    {
        string storage = ScreenReader.NewFolder();
        using (GameRun game = new(storage))
        {
            game.WaitFor("Press Start");
            game.Type("Start", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A");
            // Waiting for the select sound makes sure the choice was taken before more buttons are
            // typed.
            game.WaitFor("sound: play MenuSelect");
            game.Type("DPadUp", "A");
            game.WaitForFrame(frame => frame.Contains("Style: <Alternating>") && frame.Contains("Color: <Colored>"), "the probe's colored lights");
        }

        // the saved floor is the probe, so the next floor is the studio again, with its normal lights
        using (GameRun game = new(storage))
        {
            game.WaitFor("Press Start");
            game.Type("Start", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A");
            game.WaitFor("sound: play MenuSelect");
            game.Type("DPadUp", "A");
            game.WaitForFrame(frame => frame.Contains("Style: <Normal>"), "the studio's normal lights");
        }
    }
}
