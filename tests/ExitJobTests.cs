/*
 * Reaches the Exit menu through the Buy screen, checks its first four lines and resumes dancing
 * with A. It then leaves through Exit To Dashboard, which must end the game process.
 */
namespace Tests;

public class ExitJobTests
{
    [Fact]
    public void ExitOffersResumeDancingOrTheDashboardWhichEndsTheGameAfterTheTrialsBuyScreen()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        game.Type("Start", "DPadUp", "DPadUp", "A");
        game.WaitFor("Purchase The Full Version");
        game.Type("B");
        List<string> exit = game.WaitForFrame("Exit To Dashboard");
        Assert.Equal(new[] { "Resume Dancing", "Get Back To The Dance Floor", "Exit To Dashboard", "Exit" }, exit.Take(4));

        game.Type("A");
        game.WaitForFrame(frame => frame.Contains("Freestyle With Player Avatars") && !frame.Contains("Exit To Dashboard"), "dancing resumed");
        game.ExitToDashboard();
    }
}
