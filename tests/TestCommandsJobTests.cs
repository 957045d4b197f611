/*
 * Runs the game with a settings file of test commands and checks that they take effect in order.
 * The file waits for a gamer, sleeps, opens Music And Dances, sleeps 3000 ms and then selects
 * Bounce.
 */
namespace Tests;

public class TestCommandsJobTests
{
    [Fact]
    public void ASettingsFileWaitsForTheGamerSleepsAndSelectsTheNamedMenuEntryOnceTheMenuIsUp()
    {
        string settings = Path.Combine(ScreenReader.NewFolder(), "settings.txt");
        // Sleep appears both bare and with a length.
        File.WriteAllLines(settings, new[] { "WaitForEligibleGamer", "Sleep", "ScreenSelect:Music_And_Dances", "Sleep:3000", "ScreenSelect:Bounce" });

        using GameRun game = new(null, "SettingsFilename:" + settings);
        game.WaitFor("Press Start");
        game.Type("Start");
        List<string> dances = game.WaitForFrame("Start Dance");
        Assert.Contains("[Browse My Own Music...]", dances);

        // the dance is chosen once the sleep of its given length is over
        System.Diagnostics.Stopwatch sleeping = System.Diagnostics.Stopwatch.StartNew();
        game.WaitFor("sound: play Bounce");
        // The limit is below 3000 ms because the stopwatch starts only once the list is shown,
        // after part of the sleep has already passed.
        Assert.True(sleeping.ElapsedMilliseconds >= 2500, "slept " + sleeping.ElapsedMilliseconds + " ms");
    }
}
