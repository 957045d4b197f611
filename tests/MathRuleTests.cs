/*
 * Checks MATH3D's spherical angles and ScreenMath's mapping between logical units and the back
 * buffer. A point rebuilt from its distance, phi and theta must match the original. A 200 by 112.5
 * logical screen on a 1280 by 720 back buffer is traced through point, size, rectangle and
 * viewport conversions.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;

namespace Tests;

public class MathRuleTests
{
    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).Length() < tolerance, "expected " + expected + ", got " + actual);
    }

    [Theory]
    [InlineData(3f, 4f, -5f)]
    [InlineData(-2f, -1f, 7f)]
    [InlineData(0.5f, 9f, 0.5f)]
    public void DistancePhiAndThetaOfAPointGiveThePointBack(float x, float y, float z)
    {
        Vector3 vCenter = new(1f, 2f, 3f);
        Vector3 vPoint = new(x, y, z);
        float fPhi = MATH3D.PhiBetweenTwoPoints(vCenter, vPoint);
        float fTheta = MATH3D.ThetaBetweenTwoPoints(vCenter, vPoint);

        // Rebuilding around the center gives the point back, whether it lies above or below the
        // center.
        AssertNear(vPoint, vCenter + MATH3D.GetVectorFromDistanceAndAngles((vPoint - vCenter).Length(), fPhi, fTheta));
    }

    [Fact]
    public void APointStraightAboveHasPhiAndThetaZero()
    {
        Assert.Equal(0f, MATH3D.PhiBetweenTwoPoints(Vector3.Zero, new Vector3(0, 5, 0)));
        Assert.Equal(0f, MATH3D.ThetaBetweenTwoPoints(Vector3.Zero, new Vector3(0, 5, 0)));
        // Theta is measured from straight up: 0 above, π below.
        Assert.Equal((float)Math.PI, MATH3D.ThetaBetweenTwoPoints(Vector3.Zero, new Vector3(0, -5, 0)), 4);
    }

    [Fact]
    public void LogicalScreenUnitsMapToTheBackBuffer()
    {
        ScreenMath.Init(200f, 112.5f, 1280f, 720f);

        // The scale is 1280 / 200 = 6.4, and logical 0,0 is the screen center, so (-100, -56.25)
        // is the top-left corner and 20 units are 128 pixels. ScreenToLogical only scales and does
        // not center.
        Assert.Equal(new Vector2(640f, 360f), ScreenMath.LogicalToScreenPoint(Vector2.Zero));
        Assert.Equal(Vector2.Zero, ScreenMath.LogicalToScreenPoint(new Vector2(-100f, -56.25f)));
        Assert.Equal(128f, ScreenMath.LogicalToScreenSize(20f));
        Assert.Equal(20f, ScreenMath.ScreenToLogicalSize(128f));
        Assert.Equal(new Vector2(200f, 112.5f), ScreenMath.ScreenToLogical(new Vector2(1280f, 720f)));
        Assert.Equal(1.6f, ScreenMath.ScaleFactorVs640());

        Rectangle rect = ScreenMath.GetRectFromPointAndSize(Vector2.Zero, 10f);
        // Size 10 is 64 pixels wide and centered on 640,360, so the corner is at 640 − 32 = 608
        // and 360 − 32 = 328.
        Assert.Equal((608, 328, 64, 64), (rect.X, rect.Y, rect.Width, rect.Height));
        Rectangle logical = ScreenMath.LogicalToScreenRect(new Rectangle(-100, -56, 50, 25));
        // For y, (−56 + 56.25) × 6.4 = 1.6 comes out as 1; width is 50 × 6.4 = 320 and height is
        // 25 × 6.4 = 160.
        Assert.Equal((0, 1, 320, 160), (logical.X, logical.Y, logical.Width, logical.Height));
    }

    [Fact]
    public void TheLogicalViewportProjectsAndUnprojectsThroughTheCamera()
    {
        ScreenMath.Init(200f, 112.5f, 1280f, 720f);
        Matrix view = Matrix.CreateLookAt(new Vector3(0, 10, -35), new Vector3(0, 4, 0), new Vector3(0, 1, 0));
        Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(35), 16f / 9f, 1f, 1000f);

        // The look-at point projects to logical 0,0, the center of the logical viewport.
        Vector3 vOnScreen = ScreenMath.m_LogicalViewport.Project(new Vector3(0, 4, 0), projection, view, Matrix.Identity);
        Assert.Equal(0f, vOnScreen.X, 3);
        Assert.Equal(0f, vOnScreen.Y, 3);

        Vector3 vWorld = new(3, 5, 2);
        AssertNear(vWorld, ScreenMath.m_LogicalViewport.Unproject(ScreenMath.m_LogicalViewport.Project(vWorld, projection, view, Matrix.Identity), projection, view, Matrix.Identity), 1e-2f);
    }
}
