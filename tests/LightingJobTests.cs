/*
 * Runs the game twice on one storage folder. The first run checks the entries each lighting style
 * offers, edits the settings, hits the trial's speed cap and leaves through Exit To Dashboard, so
 * the lighting is saved. The second run finds those settings and resets them.
 */
namespace Tests;

public class LightingJobTests
{
    [Fact]
    public void EachStyleOffersItsEntriesTheTrialCapsTheSpeedAndTheLightingIsSaved()
    {
        string storage = ScreenReader.NewFolder();
        using (GameRun game = new(storage))
        {
            game.WaitFor("Press Start");
            game.Type("Start", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A");
            List<string> normal = game.WaitForFrame("Style: <Normal>");
            Assert.DoesNotContain("Speed:  < 3 >", normal);

            game.Type("DPadRight");
            List<string> strobe = game.WaitForFrame("Style: <Strobe>");
            // Keeps the setting lines (those with a colon, except the avatars line) and the reset
            // line, so Strobe must offer exactly these, in this order.
            Assert.Equal(new[] { "Style: <Strobe>", "Speed:  < 3 >", "Intensity: <50>", "Color: <White>", "Reset Lighting To Defaults" }, strobe.Where(line => (line.Contains(":") && !line.StartsWith("avatars:")) || line.StartsWith("Reset")));
            // A on the style line moves it on, here from Strobe to Alternating.
            game.Type("A");
            game.WaitForFrame("Style: <Alternating>");
            game.Type("DPadDown", "DPadDown", "DPadLeft");
            game.WaitForFrame("Intensity: <49>");
            game.Type("DPadDown", "A");
            game.WaitForFrame("Color: <Colored>");
            // Two presses up reach Speed, and two presses right take it from 3 to 5. One more
            // press right goes past what the trial allows and opens the Buy screen.
            game.Type("DPadUp", "DPadUp", "DPadRight", "DPadRight");
            game.WaitForFrame("Speed:  < 5 >");
            game.Type("DPadRight");
            game.WaitFor("Purchase The Full Version");
            game.Type("B");
            game.WaitFor("Freestyle With Player Avatars");
            game.ExitToDashboard();
        }

        using (GameRun game = new(storage))
        {
            game.WaitFor("Press Start");
            game.Type("Start", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A");
            game.WaitForFrame("Style: <Alternating>");
            // Going back to Strobe shows the saved speed, intensity and color, so these carry over
            // between styles and between runs.
            game.Type("DPadLeft");
            game.WaitForFrame(frame => frame.Contains("Style: <Strobe>") && frame.Contains("Speed:  < 5 >") && frame.Contains("Intensity: <49>") && frame.Contains("Color: <Colored>"), "the saved lighting");
            game.Type("DPadUp", "A");
            game.WaitForFrame(frame => frame.Contains("Style: <Normal>") && !frame.Contains("Color: <Colored>"), "the lighting reset");
        }
    }
}
