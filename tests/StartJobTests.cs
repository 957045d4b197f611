/*
 * Trial-mode startup test. It covers loading, the first track, the press-start screen with four
 * avatars already dancing, the main menu with its entries in order, wrapping from top to bottom,
 * and the menu fading away after idling until a button brings it back.
 */
namespace Tests;

public class StartJobTests
{
    /// <summary>
    /// The main menu's entries in order, which other tests count button presses against. The speed
    /// entry's label shows the starting 100%.
    /// </summary>
    static readonly string[] s_DanceMenu = { "Freestyle With Player Avatars", "Music And Dances", "Random Boogie", "Avatars", "Lighting", "Dance Floor",
                                             "Mix It Up", "Synchronize", "Speed: < 100% >", "Settings", "Exit", "Purchase Full Version" };

    [Fact]
    public void StartShowsLoadingThenLogoAndPressStartThenTheDanceMenuThatMovesAndFades()
    {
        using GameRun game = new();
        game.WaitFor("Loading");
        game.WaitFor("sound: play Groove");
        game.WaitFor("Press Start");
        game.WaitForAvatars((drawn, moving) => drawn == 4 && moving > 0, "the starting avatars dancing");

        game.Type("Start");
        List<string> menu = game.WaitForFrame("Freestyle With Player Avatars");
        Assert.Equal(s_DanceMenu, menu.Where(line => s_DanceMenu.Contains(line)));
        // Each entry's help line is the frame line right after it.
        Assert.Equal("Use your own avatar to lead a throng of backup dancers!", menu[menu.IndexOf("Freestyle With Player Avatars") + 1]);
        Assert.DoesNotContain("Press Start", menu);

        // DPadUp on the first entry wraps to the last one, Purchase Full Version.
        game.Type("DPadUp");
        game.WaitFor("sound: play MenuMove");
        List<string> wrapped = game.WaitForFrame("More dances!  More music!  More arenas!");
        Assert.Equal("Purchase Full Version", wrapped[wrapped.IndexOf("More dances!  More music!  More arenas!") - 1]);

        // untouched for 5 s, the menu fades away; a button brings it back
        List<string> faded = game.WaitForFrame("avatars: 4 drawn", TimeSpan.FromSeconds(10));
        // Frames are read, each with a 10 s timeout, until one lacks the menu text while avatars
        // are still drawn, which shows that the menu has faded.
        while (faded.Contains("Music And Dances"))
            faded = game.WaitForFrame("avatars: 4 drawn", TimeSpan.FromSeconds(10));
        game.Type("A");
        game.WaitFor("Music And Dances");
    }
}
