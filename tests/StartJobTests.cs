namespace Tests;

public class StartJobTests
{
    [Fact]
    public void StartShowsLoadingThenLogoAndPressStartThenTheDanceMenu()
    {
        using GameRun game = new();
        game.WaitFor("Loading");
        game.WaitFor("sound: play Groove");
        game.WaitFor("Press Start");
        game.WaitFor(line => line.StartsWith("avatars: 4 drawn") && !line.EndsWith(" 0 moving"), "the starting avatars dancing");

        game.Type("Start");
        List<string> menu = game.WaitForFrame("Freestyle With Player Avatars");
        Assert.Equal(new[] { "Freestyle With Player Avatars", "Use your own avatar to lead a throng of backup dancers!", "Music And Dances", "Random Boogie", "Avatars",
                             "Lighting", "Dance Floor", "Mix It Up", "Synchronize", "Speed: < 100% >", "Settings", "Exit", "Purchase Full Version" },
                     menu.Where(line => !line.StartsWith("avatars:") && line != "Exit Auto-Orbit"));

        game.Type("DPadUp");
        game.WaitFor("sound: play MenuMove");
        List<string> wrapped = game.WaitForFrame("More dances!  More music!  More arenas!");
        Assert.Equal("Purchase Full Version", wrapped[wrapped.IndexOf("More dances!  More music!  More arenas!") - 1]);
    }
}
