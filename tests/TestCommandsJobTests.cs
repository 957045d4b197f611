namespace Tests;

public class TestCommandsJobTests
{
    [Fact]
    public void ASettingsFileWaitsForTheGamerSleepsAndSelectsTheNamedMenuEntryOnceTheMenuIsUp()
    {
        string settings = Path.Combine(ScreenReader.NewFolder(), "settings.txt");
        File.WriteAllLines(settings, new[] { "WaitForEligibleGamer", "Sleep", "ScreenSelect:Music_And_Dances" });

        using GameRun game = new(null, "SettingsFilename:" + settings);
        game.WaitFor("Press Start");
        game.Type("Start");
        List<string> dances = game.WaitForFrame("Start Dance");
        Assert.Contains("[Browse My Own Music...]", dances);
    }
}
