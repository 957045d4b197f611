/*
 * In-process unit tests for avatar placement and follow mode in the dance scene manager, run on
 * the studio scene. NewScene fills the GLOBALS statics that the scene needs, and SceneProbe
 * exposes the avatar frame list so positions and bone matrices can be checked. Placement is
 * measured in multiples of the bubble radius. Follow mode is checked by recording the player's
 * bones each frame and finding, for each follower, a fixed lag at which its bones repeat them.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Tests;

[Collection("in-process game")]
public class SceneManagerDanceRuleTests
{
    /// <summary>
    /// This subclass exists only to reach m_AvatarFrame; its constructor loads the studio scene
    /// file.
    /// </summary>
    sealed class SceneProbe : SceneManagerDance
    {
        public SceneProbe() : base("Content/Scenes/Studio.xml") { }
        public List<AvatarFrame> Frames => m_AvatarFrame;
    }

    /// <summary>
    /// A fixed 16 ms elapsed time, so each Update steps the scene by one frame.
    /// </summary>
    static readonly GameTime s_Frame = new(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromMilliseconds(16), false);

    // what the game sets up before its dance screen makes a scene
    static SceneProbe NewScene()
    {
        // Content paths are relative, so the working directory is moved to the test binaries
        // first.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        GLOBALS.ContentManager = new ContentManager(null) { RootDirectory = "Content" };
        GLOBALS.GraphicsDevice = new GraphicsDevice(1280, 720);
        new SharedGraphics().Initialize();
        ScreenMath.Init(200f, 112.5f, 1280f, 720f);
        new GamerServicesComponent(new Game()).Initialize();
        GLOBALS.Options = new OPTIONS();
        GLOBALS.Options.SetDefaults();
        GLOBALS.SharedFullAnimations = new SharedAnimations();
        GLOBALS.SharedFullAnimations.Initialize(GLOBALS.szFullAnimationContentRootPath, "Content/XML/Animations.XML", null, false);
        GLOBALS.SharedShortAnimations = new SharedAnimations();
        GLOBALS.SharedShortAnimations.Initialize(GLOBALS.szShortAnimationContentRootPath, "Content/XML/AnimationsShort.XML", null, false);
        return new SceneProbe();
    }

    [Fact]
    public void TheFirstFourAvatarsTakeSetPlacesAndTheRestAPlaceOfTheirOwn()
    {
        SceneProbe scene = NewScene();
        // The expected positions below are multiples of the bubble radius r around the origin.
        float r = GLOBALS.fAvatarBubbleRadius;
        GenericAnimation dance = new("Groove", true);

        scene.AddMultipleAvatars(null, 1, null, dance);
        Assert.Equal(Vector3.Zero, scene.Frames[0].Position);
        // One avatar stands at the origin. Adding a second moves the pair to -r and r on X, so the
        // first avatar is repositioned.
        scene.AddMultipleAvatars(null, 1, null, dance);
        Assert.Equal(new[] { new Vector3(-r, 0, 0), new Vector3(r, 0, 0) }, scene.Frames.Select(af => af.Position));
        // The returned range is inclusive: two avatars added after two give indices 2 to 3. The
        // four then form a square of side 2r, with the first two at Z = r and the new pair at Z =
        // -r.
        RANGE range = scene.AddMultipleAvatars(null, 2, null, dance);
        Assert.Equal((2, 3), (range.iStart, range.iStop));
        Assert.Equal(new[] { new Vector3(-r, 0, r), new Vector3(r, 0, r), new Vector3(-r, 0, -r), new Vector3(r, 0, -r) }, scene.Frames.Select(af => af.Position));

        // Avatars past four get no set place, and a null animation is accepted. The only placement
        // check is that no pair stands closer than r.
        range = scene.AddMultipleAvatars(null, 3, null, null);
        Assert.Equal((4, 6), (range.iStart, range.iStop));
        for (int i = 0; i < scene.TotalAvatars; i++)
            for (int j = i + 1; j < scene.TotalAvatars; j++)
                Assert.True((scene.Frames[i].Position - scene.Frames[j].Position).Length() >= r, "avatars " + i + " and " + j + " stand too close");
        // Every added avatar takes the global scale, and none belongs to a player.
        Assert.All(scene.Frames, af => Assert.Equal(GLOBALS.fAvatarScale, af.AvatarPosition.m_fSize));
        Assert.All(scene.Frames, af => Assert.False(af.AvatarAndOwner.IsPlayerAvatar()));
    }

    [Fact]
    public void InFollowModeTheOthersStandBehindThePlayerAndDanceWhatItDancedSomeFramesAgo()
    {
        SceneProbe scene = NewScene();
        scene.AddMultipleAvatars(null, 3, null, new GenericAnimation("Groove", true));
        // With freestyle on, exactly one frame belongs to a player, and it stands at the origin.
        scene.TurnOnFreestyle(true, null);

        AvatarFrame player = scene.Frames.Single(af => af.AvatarAndOwner.IsPlayerAvatar());
        List<AvatarFrame> followers = scene.Frames.Where(af => af != player).ToList();
        Assert.Equal(Vector3.Zero, player.Position);
        // Followers stand between the front and back follow-mode depths on Z.
        Assert.All(followers, af => Assert.InRange(af.Position.Z, GLOBALS.fFollowModeFront, GLOBALS.fFollowModeBack));
        Assert.All(followers, af => Assert.True(af.FollowMode));

        List<Matrix[]> danced = new();
        List<List<Matrix[]>> copied = followers.Select(_ => new List<Matrix[]>()).ToList();
        scene.StartAnimationInAnimationManager(player.AvatarAndOwner.m_szGamerTagOwner, new GenericAnimation("RaiseTheRoof", true, AnimationCategory.Short), true);
        // One hundred frames are recorded. ToArray snapshots each frame's matrices so that later
        // updates can't change them.
        for (int n = 0; n < 100; n++)
        {
            scene.Update(s_Frame);
            danced.Add(player.GetBoneList().MatrixList.ToArray());
            for (int i = 0; i < followers.Count; i++)
                copied[i].Add(followers[i].GetBoneList().MatrixList.ToArray());
        }

        // Some recorded frame with bone 8 not equal to identity shows that the player's pose
        // changed, so the lag check can't pass on a still pose.
        Assert.Contains(danced, bones => bones[8] != Matrix.Identity);
        for (int i = 0; i < followers.Count; i++)
        {
            int iFollower = i;
            // For each follower this finds the smallest lag L, from iMinDepth up to iQueueSize -
            // 1, such that for every frame n after L the follower's bones equal the player's bones
            // from frame n - 1 - L. For example, with L = 3, frame 10 must match the player's
            // frame 6. First throws if no lag fits, which fails the test.
            int iLookBack = Enumerable.Range(GLOBALS.iMinDepth, GLOBALS.iQueueSize - GLOBALS.iMinDepth)
                                      .First(lookBack => Enumerable.Range(lookBack + 1, 100 - lookBack - 1).All(n => copied[iFollower][n].SequenceEqual(danced[n - 1 - lookBack])));
            Assert.InRange(iLookBack, GLOBALS.iMinDepth, GLOBALS.iQueueSize - 1);
        }

        // Turning freestyle off leaves the three added avatars and clears follow mode on all of
        // them.
        scene.TurnOffFreestyle();
        Assert.Equal(3, scene.TotalAvatars);
        Assert.All(scene.Frames, af => Assert.False(af.FollowMode));
    }
}
