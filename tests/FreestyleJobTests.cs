/*
 * Follows a freestyle session in one process run. A controller without a profile is refused, the
 * player's avatar joins as a fifth, the overlay lists the moves for each stick direction, and the
 * followers copy the player's moves after a delay. It also checks the Buy screen on a locked move,
 * the help toggle, leaving freestyle, and that answering No leaves the others dancing their own
 * dance.
 */
namespace Tests;

public class FreestyleJobTests
{
    [Fact]
    public void ThePlayersAvatarJoinsDancesTheOverlaysMovesAndFollowersCopyItInTheTrialsMovesUntilAnsweredNo()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        game.Type("Start");
        game.WaitFor("Freestyle With Player Avatars");

        // controller Two has no profile signed in
        game.Type("Two A");
        game.WaitFor("No avatar associated with this controller!");
        // This second A dismisses the message before controller one starts freestyle.
        game.Type("Two A");

        game.Type("A");
        List<string> follow = game.WaitForFrame("follow your dance moves?");
        Assert.Contains("Yes", follow);
        game.Type("A");
        // The overlay and a fifth avatar must show in the same frame, since the player's avatar is
        // added to the four dancers.
        List<string> overlay = game.WaitForFrame(frame => frame.Contains("(Center)") && frame.Any(line => line.StartsWith("avatars: 5 drawn")), "the overlay and the player's avatar");
        Assert.Equal(new[] { "Freestyle", "Animations", "(Center)", "Clap", "Kick", "Nod", "Hop" }, overlay.Take(7));
        Assert.Contains("Exit Freestyle", overlay);

        // the followers copy the player's still pose, then the player's clap reaches them later
        game.WaitFor("avatars: 5 drawn, 0 moving");
        // A plays Clap, the first center move: at first only the player moves, then more than one
        // avatar moves.
        game.Type("A");
        game.WaitForAvatars((drawn, moving) => drawn == 5 && moving == 1, "the player clapping");
        game.WaitForAvatars((drawn, moving) => drawn == 5 && moving > 1, "followers clapping later");

        game.Type("LeftThumbstickUp");
        List<string> up = game.WaitForFrame("(Up)");
        Assert.Equal(new[] { "(Up)", "Raise The Roof", "Jump", "Look Up", "Reach" }, up.SkipWhile(line => line != "(Up)").Take(5));
        // Choosing this move from the Up set shows the trial's Buy screen, and B backs out of it.
        game.Type("LeftThumbstickUp A");
        game.WaitFor("Purchase The Full Version");
        game.Type("B");

        game.Type("Start");
        game.WaitFor("Show Help");
        game.Type("Start");
        game.WaitFor("Hide Help");

        game.Type("Back");
        game.WaitFor("Exit Freestyle Mode?");
        game.Type("A");
        game.WaitForFrame(frame => frame.Contains("Freestyle With Player Avatars") && frame.Any(line => line.StartsWith("avatars: 4 drawn")), "the dance menu without the player's avatar");

        // answering No after a Yes session: the others dance their own dance, not the last copied pose
        game.Type("A");
        game.WaitFor("follow your dance moves?");
        game.Type("B");
        List<string> own = game.WaitForFrame(frame => !frame.Contains("follow your dance moves?") && frame.Any(line => line.StartsWith("avatars: 5 drawn")), "freestyle after the question");
        Assert.Contains("avatars: 5 drawn, 4 moving", own);
    }
}
