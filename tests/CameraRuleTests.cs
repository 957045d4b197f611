/*
 * Checks the Camera's orbit, dolly, pan and animated moves to a new point of interest against the
 * limits in GLOBALS and the angles of MATH3D, and checks the rotation settings those moves use.
 * Position and look direction are read back from the inverse of the view matrix.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;

namespace Tests;

public class CameraRuleTests
{
    static readonly Vector3 s_vInterest = GLOBALS.vDefaultCameraFocus;

    static Camera NewCamera() => new(new Vector3(0, 10, -35), s_vInterest, 35, 16f / 9f, 1, 1000);
    /// <summary>
    /// The inverse of a view matrix is the camera's world matrix, and its translation is the
    /// camera's position.
    /// </summary>
    static Vector3 Position(Camera camera) => Matrix.Invert(camera.ViewMatrix).Translation;
    static Vector3 LookDirection(Camera camera)
    {
        Matrix world = Matrix.Invert(camera.ViewMatrix);
        // XNA cameras look down their local -Z, so the negated third row of the world matrix is
        // the forward direction.
        return Vector3.Normalize(new Vector3(-world.M31, -world.M32, -world.M33));
    }

    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 1e-2f)
    {
        Assert.True((expected - actual).Length() < tolerance, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void OrbitingKeepsTheDistanceAndStaysBetweenStraightAboveAndTheLowestAngle()
    {
        Camera camera = NewCamera();
        float fDistance = (Position(camera) - s_vInterest).Length();

        // The start has X 0, so a sideways orbit must leave that plane while keeping the distance
        // and still looking at the interest.
        camera.Orbit(0.7f, 0);
        Assert.Equal(fDistance, (Position(camera) - s_vInterest).Length(), 2);
        Assert.True(Position(camera).X != 0);
        AssertNear(Vector3.Normalize(s_vInterest - Position(camera)), LookDirection(camera));

        // Theta counts from straight up, so a large downward orbit stops at π/2 minus
        // fLowestCameraAngle. A large upward orbit stops at 0.01, just short of straight above.
        camera.Orbit(0, 10);
        float fTheta = MATH3D.ThetaBetweenTwoPoints(s_vInterest, Position(camera));
        Assert.Equal(GLOBALS.M_PI / 2 - GLOBALS.fLowestCameraAngle, fTheta, 3);

        camera.Orbit(0, -10);
        Assert.Equal(0.01f, MATH3D.ThetaBetweenTwoPoints(s_vInterest, Position(camera)), 3);
    }

    [Fact]
    public void DollyingStaysBetweenTheClosestAndFurthestDistancesAndAboveTheLowestHeight()
    {
        Camera camera = NewCamera();
        camera.Dolly(500, 0, false);
        Assert.Equal(GLOBALS.fFurthestDistanceToAvatar, (Position(camera) - GLOBALS.vDefaultCameraFocus).Length(), 2);
        camera.Dolly(-55, 0, false);
        Assert.Equal(GLOBALS.fClosestDistanceToAvatar, (Position(camera) - GLOBALS.vDefaultCameraFocus).Length(), 2);

        // The camera starts 2 high and looks far down, so dollying in by 20 would take it below
        // fLowestCameraY; instead Y is clamped there.
        Camera low = new(new Vector3(0, 2, -30), new Vector3(0, -40, 0), 35, 16f / 9f, 1, 1000);
        low.Dolly(-20, 0, true);
        Assert.Equal(GLOBALS.fLowestCameraY, Position(low).Y, 3);
    }

    [Fact]
    public void PanningMovesTheCameraAndWhatItLooksAtTogether()
    {
        Camera camera = NewCamera();
        Vector3 vLook = LookDirection(camera);
        Vector3 vBefore = Position(camera);

        camera.Pan(0.1f, 0.05f);
        AssertNear(vLook, LookDirection(camera));
        Assert.True((Position(camera) - vBefore).Length() > 1);
    }

    [Fact]
    public void AMoveTurnsTheCameraToTheRequestedRotationAroundTheNewInterestAndHoldsOtherInputMeanwhile()
    {
        Camera camera = NewCamera();
        Vector3 vNewInterest = new(2, 4, 2);
        CameraRotationSettings crs = new(20f, 1f, 1.2f);
        camera.InitiateMoveInterest(vNewInterest, crs);
        Vector3 vStart = Position(camera);
        // While the move is under way, Orbit is ignored.
        camera.Orbit(1, 0);
        Assert.Equal(vStart, Position(camera));

        // The move is driven in real time: Update is called about every 10 ms for 3 seconds before
        // the end position is checked.
        DateTime end = DateTime.UtcNow.AddSeconds(3);
        while (DateTime.UtcNow < end)
        {
            camera.Update();
            Thread.Sleep(10);
        }
        AssertNear(vNewInterest + crs.GetVectorToCamera(), Position(camera), 0.1f);
        AssertNear(Vector3.Normalize(vNewInterest - Position(camera)), LookDirection(camera));

        // Once the move is done, orbiting works again and takes the camera off the end position.
        camera.Orbit(1, 0);
        Assert.NotEqual(vNewInterest + crs.GetVectorToCamera(), Position(camera));
    }

    [Fact]
    public void RotationSettingsGiveBackThePositionTheyWereTakenFromAndLerpSnappily()
    {
        Vector3 vPosition = new(5, 9, -12), vInterest = new(1, 2, 3);
        CameraRotationSettings crs = new(vPosition, vInterest);
        AssertNear(vPosition - vInterest, crs.GetVectorToCamera(), 1e-3f);

        CameraRotationSettings from = new(10, 0, 1), to = new(20, 2, 0.5f);
        // At 0.1, SnappyLerp already gives the midpoint: distance 10 to 20 gives 15, phi 0 to 2
        // gives 1, and theta 1 to 0.5 gives 0.75.
        CameraRotationSettings mid = CameraRotationSettings.SnappyLerp(from, to, 0.1f);
        Assert.Equal((15f, 1f, 0.75f), (mid.Distance, mid.Phi, mid.Theta));
    }
}
