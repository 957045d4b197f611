/*
 * Drives an in-process run of the full version through the music browser. It writes two WAV songs
 * and an M3U playlist into the shared music folder, then checks that a playlist lists only its own
 * songs and that backing out returns to the categories. It then plays the album and reads the
 * avatar lines to see all four dance in the loud part and stand still in the quiet part, and
 * checks that a shoulder button moves on to the next song.
 */
using Microsoft.Xna.Framework.GamerServices;

namespace Tests;

/// <summary>
/// Runs with the other in-process tests one at a time, because that collection turns parallel runs
/// off and the game's state and the trial answer are statics.
/// </summary>
[Collection("in-process game")]
public class BrowseMusicJobTests
{
    [Fact]
    public void InTheFullVersionTheAlbumPlaysTheAvatarsDanceWhileItIsLoudAndSongsSkip()
    {
        // Set before the game starts, so this run answers as the full version.
        Guide.s_bTrialAnswer = false;
        Wave.Write(Path.Combine(InProcessGameRun.MusicFolder, "one.wav"), "Loud Then Quiet", "Test Artist", "Test Album", "Test Genre", true, true, false, false, false);
        Wave.Write(Path.Combine(InProcessGameRun.MusicFolder, "two.wav"), "Second Song", "Test Artist", "Test Album", "Test Genre", true, true, true);
        // The playlist names only two.wav, so Party must show Second Song and not Loud Then Quiet.
        File.WriteAllLines(Path.Combine(InProcessGameRun.MusicFolder, "Party.m3u"), new[] { "#EXTM3U", "two.wav" });

        using InProcessGameRun game = new();
        game.WaitFor("Press Start");
        game.Type("Start");
        game.WaitFor("Freestyle With Player Avatars");
        game.Type("DPadDown", "A");
        game.WaitFor("[Browse My Own Music...]");
        game.Type("A");
        game.WaitFor("Media Sources");
        game.Type("A");
        game.WaitFor("Categories");

        // a playlist lists its songs; backing out returns to the categories
        game.Type("DPadUp", "DPadUp", "A");
        game.WaitFor("Party");
        game.Type("A");
        List<string> songs = game.WaitForFrame(frame => frame.Contains("Second Song") && frame.Contains("Songs"), "the playlist's songs");
        Assert.DoesNotContain("Loud Then Quiet", songs);
        game.Type("B", "B");
        // Requiring Playlists to be gone keeps a frame that still shows it from passing as the
        // categories screen.
        game.WaitForFrame(frame => frame.Contains("Categories") && !frame.Contains("Playlists"), "the categories again");

        game.Type("DPadUp", "A");
        Assert.Contains("Play All Songs In Selected Item", game.WaitForFrame("Test Album"));
        game.Type("Y");

        game.WaitFor("music: play Loud Then Quiet");
        // First all four drawn avatars move in the loud part, then none move once it turns quiet.
        game.WaitForAvatars((drawn, moving) => drawn == 4 && moving == 4, "the avatars dancing to the loud part");
        game.WaitForAvatars((drawn, moving) => drawn == 4 && moving == 0, "the avatars idle in the quiet part");
        game.Type("DPadDown", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "DPadDown");
        game.WaitFor("Adjust animation speed to your own music");
        game.Type("RightShoulder");
        game.WaitFor("music: song Second Song");
    }
}
