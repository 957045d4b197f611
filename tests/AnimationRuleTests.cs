/*
 * Checks the avatar animation rules on made-up clips: one track entry's sampling, fade-in and
 * fade-out, a track's immediate crossfades and queued starts, and the manager's blend of a move
 * over a base pose limited to one body part. Clip builds every clip from keys 100 ms apart in
 * which chosen bones rise one unit a frame, so an expected height of 1.5 means the clip was
 * sampled at 150 ms. A second class runs FullAnimation's loading thread over small .anim files
 * written to a fresh folder and checks how sub-animations, frame ranges, slide, offset and turn
 * shape the processed clip.
 */
using CustomAvatarAnimation;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Tests;

public class AnimationRuleTests
{
    /// <summary>
    /// Every frame of Clip holds one key for each of these bones. The two indices below are the
    /// bones the tests raise and read back.
    /// </summary>
    const int iBones = 71;
    const int iClavicleLeft = 8, iHipLeft = 2;

    // a clip of frames 100 ms apart where the given bones rise by 1 each frame
    static CustomAvatarAnimationData Clip(string name, int frames, params int[] risingBones)
    {
        List<AvatarKeyFrame> keyframes = new();
        for (int f = 0; f < frames; f++)
            for (int b = 0; b < iBones; b++)
                keyframes.Add(new AvatarKeyFrame { Bone = b, Time = TimeSpan.FromMilliseconds(100 * f), Transform = risingBones.Contains(b) ? Matrix.CreateTranslation(new Vector3(0, f, 0)) : Matrix.Identity });
        // Keys run at 0, 100, … ms and the length is one step past the last key, so 10 frames give
        // keys up to 900 ms and a 1000 ms clip.
        return new CustomAvatarAnimationData(name, TimeSpan.FromMilliseconds(100 * frames), keyframes);
    }

    /// <summary>
    /// Clip moves bones only along Y, so a bone's translation Y is the whole of its rise.
    /// </summary>
    static float Height(FullBoneList bones, int iBone) => bones.MatrixList[iBone].Translation.Y;
    static TimeSpan MS(double ms) => TimeSpan.FromMilliseconds(ms);

    [Fact]
    public void AnEntrySamplesBetweenFramesFadesInAndOutAndEnds()
    {
        // The last two numbers fit a 200 ms fade-in and a 300 ms fade-out on this 1000 ms clip, as
        // the readings below show.
        AnimationTrackEntry entry = new(Clip("Rise", 10, iClavicleLeft), new List<int> { iClavicleLeft }, 200, 300);
        Assert.Equal(0f, entry.CurrentFade);

        // At 150 ms the pose lies halfway between frame 1 and frame 2, giving height 1.5. 150 of
        // 200 ms of fade-in gives 0.75, and 1000 − 150 leaves 850 ms.
        entry.Update(MS(150));
        Assert.Equal(1.5f, Height(entry.GetBoneTransforms(), iClavicleLeft), 3);
        Assert.Equal(0.75f, entry.CurrentFade, 3);
        Assert.Equal(850f, entry.TimeLeftMS, 3);

        // At 850 ms, 150 ms remain, half of the 300 ms fade-out, so both fades read 0.5. The
        // height, 8.5, lies halfway between frames 8 and 9.
        entry.Update(MS(700));
        Assert.Equal(0.5f, entry.CurrentFadeOut, 3);
        Assert.Equal(0.5f, entry.CurrentFade, 3);
        Assert.Equal(8.5f, Height(entry.GetBoneTransforms(), iClavicleLeft), 3);

        // past the last frame the pose holds, then the entry ends
        entry.Update(MS(100));
        Assert.Equal(9f, Height(entry.GetBoneTransforms(), iClavicleLeft), 3);
        Assert.True(entry.IsPlaying);
        // 950 ms was still inside the 1000 ms length; 1010 ms is past it.
        entry.Update(MS(60));
        Assert.False(entry.IsPlaying);
    }

    [Fact]
    public void AnEntrySamplesOnlyItsBones()
    {
        // The clip raises both the clavicle and the hip, but the entry gets only the clavicle.
        // After 300 ms the clavicle reads 3, and the hip keeps the identity height 0.
        AnimationTrackEntry entry = new(Clip("Rise", 10, iClavicleLeft, iHipLeft), new List<int> { iClavicleLeft }, 0, 0);
        entry.Update(MS(300));
        Assert.Equal(3f, Height(entry.GetBoneTransforms(), iClavicleLeft), 3);
        Assert.Equal(0f, Height(entry.GetBoneTransforms(), iHipLeft), 3);
    }

    [Fact]
    public void ATrackPlaysThenEmptiesAndCrossfadesIntoAnAnimationStartedAtOnce()
    {
        // The readings fit a 300 ms crossfade: 150 ms into it, the blend sits halfway.
        AnimationTrack track = new(300);
        List<int> bones = new() { iClavicleLeft };
        Assert.False(track.IsAnimating);

        // With no fade-in, Up at 500 ms puts the clavicle at 5 at full fade.
        Assert.Equal(StartAnimationResult.Success, track.StartAnimation(Clip("Up", 10, iClavicleLeft), bones, 0, 0, false));
        track.Update(MS(500));
        track.GetBoneTransformsAndFadeValue(out FullBoneList playing, out float fFade);
        Assert.Equal((5f, 1f), (Height(playing, iClavicleLeft), fFade));

        // Starting Still at once begins a crossfade. While that crossfade runs, any further start
        // is refused rather than taking over.
        Assert.Equal(StartAnimationResult.Success, track.StartAnimation(Clip("Still", 10), bones, 0, 0, false));
        Assert.Equal(StartAnimationResult.FailureCurrentlyInCrossfadeOrQueued, track.StartAnimation(Clip("Other", 10), bones, 0, 0, false));
        track.Update(MS(150));
        track.GetBoneTransformsAndFadeValue(out FullBoneList blended, out fFade);
        Assert.Equal(3.25f, Height(blended, iClavicleLeft), 3);   // halfway from 6.5 (the first) to 0 (the second)
        // This second 150 ms step completes the 300 ms crossfade, leaving Still alone on the
        // track.
        track.Update(MS(150));

        // The last argument true queues Up behind Still instead of starting it at once.
        Assert.Equal(StartAnimationResult.Success, track.StartAnimation(Clip("Up", 10, iClavicleLeft), bones, 0, 0, true));
        // Two 1000 ms steps carry the track through the rest of Still and through Up while it
        // still animates. One more millisecond runs past Up's end and leaves the track empty.
        track.Update(MS(1000));
        track.Update(MS(1000));
        Assert.True(track.IsAnimating);
        track.Update(MS(1));
        Assert.False(track.IsAnimating);
    }

    [Fact]
    public void AQueuedAnimationWaitsForTheCrossfadeTimeBeforeTheEndOrTheEndOfTheSameAnimation()
    {
        AnimationTrack track = new(300);
        List<int> bones = new() { iClavicleLeft };
        track.StartAnimation(Clip("Up", 10, iClavicleLeft), bones, 0, 0, false);
        // Only one animation may wait at a time. With Still queued behind Up, a second queued
        // start is refused.
        Assert.Equal(StartAnimationResult.Success, track.StartAnimation(Clip("Still", 10), bones, 0, 0, true));
        Assert.Equal(StartAnimationResult.FailureCurrentlyInCrossfadeOrQueued, track.StartAnimation(Clip("Up", 10), bones, 0, 0, true));

        // At 600 ms Still is only waiting, so the pose is Up's alone, at height 6.
        track.Update(MS(600));
        track.GetBoneTransformsAndFadeValue(out FullBoneList queued, out _);
        Assert.Equal(6f, Height(queued, iClavicleLeft), 3);
        track.Update(MS(200));   // 200 ms left: the crossfade starts
        track.Update(MS(100));
        track.GetBoneTransformsAndFadeValue(out FullBoneList fading, out _);
        // Mid-crossfade the height lies strictly between Still's 0 and Up's top of 9.
        Assert.InRange(Height(fading, iClavicleLeft), 0.1f, 8.9f);
        // Up is now at 1050 ms, past its 1000 ms length, so only Still remains and the clavicle is
        // back at 0.
        track.Update(MS(150));
        track.GetBoneTransformsAndFadeValue(out FullBoneList next, out _);
        Assert.Equal(0f, Height(next, iClavicleLeft), 3);

        AnimationTrack same = new(300);
        same.StartAnimation(Clip("Up", 10, iClavicleLeft), bones, 0, 0, false);
        // The same clip is queued behind itself, with a 500 ms fade-in in the position the
        // fadingIn case below shows to be the fade-in.
        same.StartAnimation(Clip("Up", 10, iClavicleLeft), bones, 500, 0, true);
        // At 950 ms only 50 ms remain, inside the 300 ms crossfade time. Yet the first clip still
        // shows its held last frame, 9, because a clip queued behind itself waits for the end
        // instead.
        same.Update(MS(950));
        same.GetBoneTransformsAndFadeValue(out FullBoneList stillFirst, out _);
        Assert.Equal(9f, Height(stillFirst, iClavicleLeft), 3);
        same.Update(MS(100));
        same.Update(MS(200));
        // After 1050 ms the first clip has ended. 200 ms of the repeat put the clavicle at 2, and
        // the fade reads 1 despite the 500 ms fade-in it was queued with.
        same.GetBoneTransformsAndFadeValue(out FullBoneList again, out float fAgainFade);
        Assert.Equal((2f, 1f), (Height(again, iClavicleLeft), fAgainFade));

        // while the next waits, the fade is the playing animation's
        AnimationTrack fadingIn = new(300);
        fadingIn.StartAnimation(Clip("Up", 10, iClavicleLeft), bones, 200, 0, false);
        fadingIn.StartAnimation(Clip("Still", 10), bones, 0, 0, true);
        // 100 ms of Up's 200 ms fade-in gives the expected 0.5.
        fadingIn.Update(MS(100));
        fadingIn.GetBoneTransformsAndFadeValue(out _, out float fQueuedFade);
        Assert.Equal(0.5f, fQueuedFade, 3);
    }

    [Fact]
    public void TheManagerBlendsAMoveOverTheBasePoseOnlyOnItsBodyPart()
    {
        AvatarAnimationManager manager = new();
        // Every base bone stands at (0, 0, 2), so Z = 2 marks any bone the move leaves alone.
        List<Matrix> basePose = Enumerable.Repeat(Matrix.CreateTranslation(new Vector3(0, 0, 2)), iBones).ToList();
        manager.StartAnimation(Clip("ArmsAndLegs", 10, iClavicleLeft, iHipLeft), AnimationBodyPartID.Arms, false);

        manager.Update(MS(400), basePose);
        FullBoneList bones = manager.CurrentBoneTransforms;
        // The clavicle shows the clip's (0, 4, 0) with none of the base's Z. The hip, raised by
        // the same clip, keeps the base because the move covers only the arms, and so does the
        // root.
        Assert.Equal(new Vector3(0, 4, 0), bones.MatrixList[iClavicleLeft].Translation);
        Assert.Equal(new Vector3(0, 0, 2), bones.MatrixList[iHipLeft].Translation);
        Assert.Equal(new Vector3(0, 0, 2), bones.MatrixList[(int)Microsoft.Xna.Framework.GamerServices.AvatarBone.Root].Translation);

        // the wrist hangs from the clavicle, so the arms' move reaches it; with the fade in it is partly blended
        AvatarAnimationManager fading = new();
        fading.StartAnimation(Clip("Wrists", 10, 26), AnimationBodyPartID.Arms, false);
        fading.Update(MS(100), basePose);
        // At 100 ms the clip puts the wrist at (0, 1, 0). The expected (0, 0.5, 1) is halfway
        // between that and the base's (0, 0, 2).
        Vector3 vWrist = fading.CurrentBoneTransforms.MatrixList[26].Translation;
        Assert.Equal(0.5f, vWrist.Y, 3);
        Assert.Equal(1f, vWrist.Z, 3);
    }
}

/// <summary>
/// xUnit runs the tests of one collection one at a time, which matters because Process replaces the
/// shared GLOBALS.ContentManager.
/// </summary>
[Collection("in-process game")]
public class FullAnimationRuleTests
{
    /// <summary>
    /// Sets a fresh content manager on GLOBALS, fills a FullAnimation from the arguments with fTurn
    /// as rotation about Y, and starts its loading thread. It then polls bIsLoaded every 10 ms for
    /// at most 500 tries, about five seconds, and returns the processed field.
    /// </summary>
    static CustomAvatarAnimationData Process(string root, string name, int iSubAnimations, int iStartFrame, int iEndFrame, Vector3 vSlide, Vector3 vOffset, float fTurn)
    {
        GLOBALS.ContentManager = new ContentManager(null);
        FullAnimation fa = new(root) { szName = name, iNumSubAnimations = iSubAnimations, iStartFrame = iStartFrame, iEndFrame = iEndFrame, vSlide = vSlide, vOffset = vOffset, vRotation = new Vector3(0, fTurn, 0) };
        fa.StartLoadAndProcessDataThread();
        for (int i = 0; i < 500 && !fa.bIsLoaded; i++)
            Thread.Sleep(10);
        return fa.m_CustomAvatarAnimationDataProcessed;
    }

    [Fact]
    public void SubAnimationsJoinAndTheRootTakesTheSlideOffsetAndTurnWhileTheHeadHoldsStill()
    {
        // The two sub-animation files share the Dance prefix, followed by 0 and 1.
        string root = ScreenReader.NewFolder();
        File.WriteAllText(Path.Combine(root, "Dance0.anim"), "frames 10 100\nkey 3 12 5 5 5\n");
        File.WriteAllText(Path.Combine(root, "Dance1.anim"), "frames 10 100\n");

        CustomAvatarAnimationData clip = Process(root, "Dance", 2, 0, 14, new Vector3(8, 0, 0), new Vector3(0, 0, 4), (float)Math.PI);
        // Frames 0 to 14 across both files give 15 frames of one key per bone, the last at 1400
        // ms, and a clip one 100 ms frame longer, 1500 ms.
        Assert.Equal(15 * GLOBALS.iAssumedBones, clip.Keyframes.Count);
        Assert.Equal(TimeSpan.FromMilliseconds(1400), clip.Keyframes[^1].Time);
        Assert.Equal(TimeSpan.FromMilliseconds(1500), clip.Length);

        // the root slides 8 over the clip and stands offset by 4, both shrunk to the avatar's scale
        Vector3 vStart = clip.Keyframes[0].Transform.Translation;
        // Each frame holds iAssumedBones keys, so frame 14's first key sits at index 14 ×
        // iAssumedBones.
        Vector3 vEnd = clip.Keyframes[14 * GLOBALS.iAssumedBones].Transform.Translation;
        Assert.Equal(4 / GLOBALS.fAvatarScale, vStart.Z, 4);
        Assert.Equal(0f, vStart.X, 4);
        // The slide is spread over the clip's 1500 ms, so the last frame, at 1400 ms, has moved 8
        // × 1400 / 1500, about 7.47, before scaling.
        Assert.Equal(8 * 1400f / 1500f / GLOBALS.fAvatarScale, vEnd.X, 4);
        // A half turn of π about Y sends the X axis to negative X.
        Assert.True(Vector3.Transform(new Vector3(1, 0, 0), clip.Keyframes[0].Transform).X < 0, "turned around");
        Assert.All(clip.Keyframes.Where(k => k.Bone == (int)AnimationBone.CenterHead), k => Assert.Equal(Matrix.Identity, k.Transform));
    }

    [Fact]
    public void TheFrameRangeKeepsItsFramesFromTimeZero()
    {
        string root = ScreenReader.NewFolder();
        File.WriteAllText(Path.Combine(root, "Step.anim"), "frames 10 100\nkey 3 8 0 1 0\n");

        // Frames 3 to 7 are kept, five of them, shifted so the first sits at time zero. Five 100
        // ms frames make 500 ms.
        CustomAvatarAnimationData clip = Process(root, "Step", 1, 3, 7, Vector3.Zero, Vector3.Zero, 0);
        Assert.Equal(5 * GLOBALS.iAssumedBones, clip.Keyframes.Count);
        Assert.Equal(TimeSpan.Zero, clip.Keyframes[0].Time);
        Assert.Equal(new Vector3(0, 1, 0), clip.Keyframes[8].Transform.Translation);
        Assert.Equal(TimeSpan.FromMilliseconds(500), clip.Length);
    }

    [Fact]
    public void AFrameRangeStartingInOrPastTheFirstSubAnimationRunsOnFromTimeZeroWithoutAGap()
    {
        string root = ScreenReader.NewFolder();
        File.WriteAllText(Path.Combine(root, "Long0.anim"), "frames 10 100\n");
        File.WriteAllText(Path.Combine(root, "Long1.anim"), "frames 10 100\n");

        // Frames 3 to 14 cross from the first file into the second. The 12 kept frames of bone 0
        // must run from 0 to 1100 ms with no gap at the join.
        CustomAvatarAnimationData across = Process(root, "Long", 2, 3, 14, Vector3.Zero, Vector3.Zero, 0);
        Assert.Equal(Enumerable.Range(0, 12).Select(f => TimeSpan.FromMilliseconds(100 * f)), across.Keyframes.Where(k => k.Bone == 0).Select(k => k.Time));

        // A range starting at frame 12 still yields five frames from time zero.
        CustomAvatarAnimationData second = Process(root, "Long", 2, 12, 16, Vector3.Zero, Vector3.Zero, 0);
        Assert.Equal(Enumerable.Range(0, 5).Select(f => TimeSpan.FromMilliseconds(100 * f)), second.Keyframes.Where(k => k.Bone == 0).Select(k => k.Time));
    }
}
