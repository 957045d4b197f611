/*
 * Drives the running game through its menus by button presses and checks the text each frame
 * prints. Random avatars join the floor, a picked avatar joins them, and Remove All empties it.
 * Drawn looks for the status line in which the drawn and moving counts both equal the expected
 * number.
 */
namespace Tests;

public class AvatarsJobTests
{
    static bool Drawn(List<string> frame, int iAvatars) => frame.Contains("avatars: " + iAvatars + " drawn, " + iAvatars + " moving");

    [Fact]
    public void RandomAvatarsAndAPickedAvatarJoinTheDanceUpToTheRoomLeftAndRemoveAllClearsTheFloor()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        game.Type("Start", "DPadDown", "DPadDown", "DPadDown", "A");
        game.WaitFor("Remove All Avatars");
        game.Type("A");
        List<string> dances = game.WaitForFrame("Choose Avatar Dance");
        // Dropping the status lines, the title and the line starting "Dance the" leaves only the
        // dance options.
        Assert.Equal(new[] { "Dance Floor's Dance", "Random Dances", "Groove", "Bounce", "Sway", "Spin" }, dances.Where(line => !line.StartsWith("avatars:") && line != "Choose Avatar Dance" && !line.StartsWith("Dance the")));
        game.Type("DPadDown", "A");
        List<string> counts = game.WaitForFrame("How Many?");
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, counts.Where(line => line.Length == 1));
        game.Type("DPadDown", "A");
        game.WaitForFrame(frame => Drawn(frame, 6), "six avatars dancing");

        // one specific avatar from the carousel, with its info screen on the way
        game.Type("A");
        game.WaitFor("Remove All Avatars");
        game.Type("DPadDown", "A");
        game.WaitFor("Pick An Avatar");
        // Y on the carousel opens the avatar's info screen, and B closes it with the menu-back
        // sound.
        game.Type("DPadRight", "DPadLeft", "Y");
        game.WaitFor("Left / Right: browse the avatars");
        game.Type("B");
        game.WaitFor("sound: play MenuBack");
        game.Type("A");
        game.WaitFor("Choose Avatar Dance");
        game.Type("DPadDown", "DPadDown", "A");
        List<string> room = game.WaitForFrame("How Many?");
        // The single-character lines are the counts offered. With six avatars already dancing,
        // only 1 to 4 remain.
        Assert.Equal(new[] { "1", "2", "3", "4" }, room.Where(line => line.Length == 1));
        game.Type("A");
        game.WaitForFrame(frame => Drawn(frame, 7), "seven avatars dancing");

        // the menu opens on the last choice made
        game.Type("A");
        game.WaitFor("Remove All Avatars");
        game.Type("DPadDown", "A");
        // Cleared means the Avatars menu shows and no status line reports any avatar.
        game.WaitForFrame(frame => frame.Contains("Avatars") && !frame.Any(line => line.StartsWith("avatars:")), "no avatars");
    }
}
