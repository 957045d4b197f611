/*
 * End-to-end tests for Mix It Up and Synchronize. One drives the game in trial mode through
 * GameRun. The other runs it in process with the trial answer set to false, so both features open.
 * Each test types controller buttons and waits for text lines of drawn frames, so the button
 * counts follow the main menu order listed in StartJobTests.
 */
using Microsoft.Xna.Framework.GamerServices;

namespace Tests;

public class MixItUpAndSynchronizeTrialJobTests
{
    [Fact]
    public void InTheTrialMixItUpAndSynchronizeShowTheBuyScreen()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        // From the first entry, six DPadUp presses wrap to the bottom and climb Purchase, Exit,
        // Settings, Speed and Synchronize to reach Mix It Up.
        game.Type("Start", "DPadUp", "DPadUp", "DPadUp", "DPadUp", "DPadUp", "DPadUp", "A");
        game.WaitFor("Purchase The Full Version");
        // B leaves the buy screen, and one DPadDown moves to Synchronize.
        game.Type("B", "DPadDown", "A");
        game.WaitFor("Purchase The Full Version");
    }
}

/// <summary>
/// Tests in this collection don't run in parallel with each other, which matters here because the
/// test writes a static.
/// </summary>
[Collection("in-process game")]
public class MixItUpAndSynchronizeJobTests
{
    [Fact]
    public void TheyNeedDancingAndTwoAvatarsThenMixOrStartEveryoneOnTheChosenDance()
    {
        Guide.s_bTrialAnswer = false;
        using InProcessGameRun game = new();
        game.WaitFor("Press Start");
        // Four DPadUp presses from the first entry wrap to Synchronize.
        game.Type("Start", "DPadUp", "DPadUp", "DPadUp", "DPadUp", "A");

        // Synchronize: the dances, and everyone starts the chosen one
        List<string> dances = game.WaitForFrame("Synchronize To Dance Move");
        Assert.Equal(new[] { "Groove", "Bounce", "Sway", "Spin" }, dances.Where(line => new[] { "Groove", "Bounce", "Sway", "Spin" }.Contains(line)));
        game.Type("DPadUp", "A");
        game.WaitForFrame(frame => frame.Contains("Synchronize") && frame.Contains("avatars: 4 drawn, 4 moving") && !frame.Contains("Synchronize To Dance Move"), "everyone dancing Spin");

        // Mix It Up needs dancing
        game.Type("DPadDown", "DPadLeft", "DPadLeft", "DPadLeft", "DPadLeft");
        // DPadDown reaches Speed, and four DPadLeft presses step it through 75%, 50% and 25% to
        // Paused, so nothing dances.
        game.WaitFor("Speed: < Paused >");
        // Two up from Speed is Mix It Up, which refuses to run while paused.
        game.Type("DPadUp", "DPadUp", "A");
        game.WaitFor("Get some dance music goin' first!");
        // A dismisses the message, Speed is resumed with DPadRight, and the cursor goes back up to
        // Mix It Up, which its help line confirms.
        game.Type("A", "DPadDown", "DPadDown", "DPadRight", "DPadUp", "DPadUp");
        game.WaitFor("Randomize avatars' locations and dance moves");
        game.Type("A");
        game.WaitFor("sound: play MenuSelect");

        // ... and two avatars or more
        game.Type("DPadUp", "DPadUp", "DPadUp", "A");
        game.WaitFor("Remove All Avatars");
        game.Type("DPadUp", "A");
        // No frame line starting with "avatars:" means that no avatar is drawn.
        game.WaitForFrame(frame => frame.Contains("Mix It Up") && !frame.Any(line => line.StartsWith("avatars:")), "no avatars");
        // After the removal the cursor is on Avatars, and three down lands on Mix It Up again.
        game.Type("DPadDown", "DPadDown", "DPadDown", "A");
        game.WaitFor("This option is only useful with multiple avatars.");
    }
}
