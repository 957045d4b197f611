/*
 * Trial-mode test of Music And Dances. It lists the dance menu, picks a trial dance that replaces
 * the playing track for all four avatars, and then checks that other entries raise the buy screen
 * and that B backs out.
 */
namespace Tests;

public class MusicAndDancesJobTests
{
    [Fact]
    public void ADanceOfTheTrialPlaysItsCueForEveryoneAndTheOthersAndOwnMusicShowTheBuyScreen()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        game.Type("Start", "DPadDown", "A");
        List<string> dances = game.WaitForFrame("Start Dance");
        Assert.Equal(new[] { "[Browse My Own Music...]", "Groove", "Bounce", "Sway", "Spin" }, dances.Where(line => line.StartsWith("[") || new[] { "Groove", "Bounce", "Sway", "Spin" }.Contains(line)));

        // From the top entry, two DPadDown presses reach Bounce. Groove stops, Bounce plays, and
        // all four avatars dance it.
        game.Type("DPadDown", "DPadDown", "A");
        game.WaitFor("sound: stop Groove");
        game.WaitFor("sound: play Bounce");
        game.WaitForAvatars((drawn, moving) => drawn == 4 && moving == 4, "everyone dancing the new dance");

        // Reopening the list and going three down picks an entry that the trial locks behind the
        // buy screen.
        game.Type("A", "DPadDown", "DPadDown", "DPadDown", "A");
        game.WaitFor("Purchase The Full Version");
        game.Type("B");
        game.WaitFor("sound: play MenuBack");

        game.Type("A", "A");
        game.WaitFor("Start Dance");
        game.WaitFor("Purchase The Full Version");
        game.Type("B");
        game.WaitFor("Freestyle With Player Avatars");

        // Backing out of the list with B plays the back sound and returns to the main menu.
        game.Type("A");
        game.WaitFor("Start Dance");
        game.Type("B");
        game.WaitFor("sound: play MenuBack");
        game.WaitFor("Freestyle With Player Avatars");
    }
}
