/*
 * Two trial runs share one storage folder to check that settings persist. The first run changes
 * the camera mode and saves. The second run finds the saved value, then edits and discards a
 * change and sees it restored. The second run also visits the two controls screens and the
 * credits, and cancels the reset prompt. Button counts follow the settings order asserted at the
 * start.
 */
namespace Tests;

public class SettingsJobTests
{
    [Fact]
    public void SettingsAreKeptAcrossRestartsOrRestoredAndShowControlsCreditsAndDefaults()
    {
        // The same fresh folder is given to both runs, which is what lets the second run see the
        // first run's save.
        string storage = ScreenReader.NewFolder();
        using (GameRun game = new(storage))
        {
            game.WaitFor("Press Start");
            // Three DPadUp presses from the first entry wrap to Settings.
            game.Type("Start", "DPadUp", "DPadUp", "DPadUp", "A");
            List<string> settings = game.WaitForFrame("Camera Mode: < Auto-Orbit >");
            Assert.Equal(new[] { "Camera Mode: < Auto-Orbit >", "Auto-Orbit Speed:  < 5 >", "Auto-Orbit Direction: < Right >", "Invert X Axis: < No >", "Invert Y Axis: < No >",
                                 "Camera's Field of View: < 35 degrees >", "Shuffle Custom Music: < No >", "Background: < Dance Floor >", "Show Freestyle Controls",
                                 "Show Default Controls", "Credits", "Reset To Defaults" },
                         settings.Where(line => line.Contains("< ") || line.StartsWith("Show ") || line == "Credits" || line == "Reset To Defaults"));
            game.Type("DPadRight");
            game.WaitFor("Camera Mode: < Free Roam >");
            // Two up from the camera entry, the top of the list, wrap to the entry that saves and
            // returns.
            game.Type("DPadUp", "DPadUp");
            game.WaitFor("Save settings and return to Avatar Boogie 2");
            game.Type("A");
            game.WaitFor("Auto-Orbit Camera");
            game.ExitToDashboard();
        }

        using (GameRun game = new(storage))
        {
            game.WaitFor("Press Start");
            game.Type("Start", "DPadUp", "DPadUp", "DPadUp", "A");
            game.WaitFor("Camera Mode: < Free Roam >");
            // Three down from Camera Mode is Invert X Axis, and A flips it to Yes.
            game.Type("DPadDown", "DPadDown", "DPadDown", "A");
            game.WaitFor("Invert X Axis: < Yes >");
            // Four up from Invert X Axis wraps to the bottom entry, which discards changes. The
            // save entry sits one above it.
            game.Type("DPadUp", "DPadUp", "DPadUp", "DPadUp");
            game.WaitFor("Return to Avatar Boogie 2 without saving settings");
            game.Type("A");
            game.WaitFor("Freestyle With Player Avatars");
            game.Type("A");
            // Reopening Settings shows Invert X back at No, while the saved Free Roam remains.
            game.WaitForFrame(frame => frame.Contains("Invert X Axis: < No >") && frame.Contains("Camera Mode: < Free Roam >"), "the settings restored");

            // the two controls screens and the credits, each left with a button
            game.Type("DPadUp", "DPadUp", "DPadUp", "DPadUp", "DPadUp", "DPadUp", "A");
            game.WaitForFrame(frame => !frame.Contains("Settings"), "the freestyle controls");
            // B leaves the freestyle controls, and DPadDown moves to Show Default Controls.
            game.Type("B", "DPadDown", "A");
            game.WaitForFrame(frame => frame.Contains("Settings"), "back in the settings");
            game.WaitForFrame(frame => !frame.Contains("Settings"), "the default controls");
            // A leaves the default controls, and DPadDown reaches Credits.
            game.Type("A", "DPadDown", "A");
            game.WaitFor("Avatar Boogie 2");
            game.WaitFor("Avatars dance to our music or yours");
            game.Type("B");
            game.WaitFor("sound: Pitch = 1");

            // Down from Credits is Reset To Defaults, whose prompt B cancels.
            game.Type("DPadDown", "A");
            game.WaitFor("Reset settings to the defaults");
            game.Type("B");
            game.WaitFor("Exit Auto-Orbit");
        }
    }
}
