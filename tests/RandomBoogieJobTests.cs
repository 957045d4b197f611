/*
 * Trial-mode test that empties the floor through the Avatars menu and then uses Random Boogie to
 * add four dancers and switch the track. Here a second press swaps Bounce back to Groove and keeps
 * the same four avatars.
 */
namespace Tests;

public class RandomBoogieJobTests
{
    [Fact]
    public void RandomBoogieFillsTheFloorAndPlaysAnotherTrialDanceEachTime()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        // Three DPadDown presses from the first entry reach Avatars.
        game.Type("Start", "DPadDown", "DPadDown", "DPadDown", "A");
        game.WaitFor("Remove All Avatars");
        game.Type("DPadUp", "A");
        game.WaitForFrame(frame => frame.Contains("Random Boogie") && !frame.Any(line => line.StartsWith("avatars:")), "no avatars");

        // One up from Avatars is Random Boogie.
        game.Type("DPadUp", "A");
        game.WaitFor("sound: stop Groove");
        game.WaitFor("sound: play Bounce");
        game.WaitForAvatars((drawn, moving) => drawn == 4 && moving == 4, "four new avatars dancing");

        game.Type("A");
        game.WaitFor("sound: stop Bounce");
        game.WaitFor("sound: play Groove");
        game.WaitForAvatars((drawn, moving) => drawn == 4 && moving == 4, "the same four dancing");
    }
}
