/*
 * Checks LightingManager and LightingDesc outside the game. A small group records the last color
 * and direction set on each mesh, and updates get fixed elapsed times so the timing can be traced
 * step by step. It covers how speed maps to the update period, the defaults, that Normal only asks
 * for default lighting, and how strobe and alternating styles light the meshes at each period
 * reset.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tests;

public class LightingRuleTests
{
    // two sections of 2 and 3 meshes that remember how they were last lit
    sealed class LitGroup : ILightableObjectGroup
    {
        /// <summary>
        /// Indexed [section][mesh]. Each entry keeps the last SetLightingDirectional value and
        /// stays zero if never lit.
        /// </summary>
        public readonly Vector3[][] Colors = { new Vector3[2], new Vector3[3] };
        public readonly Vector3[][] Directions = { new Vector3[2], new Vector3[3] };
        /// <summary>
        /// Counts the calls to SetDefaultLighting.
        /// </summary>
        public int DefaultLightings;

        public int PotentialSections => Colors.Length;
        public int GetMeshesInSection(int iSection) => Colors[iSection].Length;
        public void SetLightingDirectional(int iSection, int iModel, Vector3 vcColor, Vector3 vAngle) { Colors[iSection][iModel] = vcColor; Directions[iSection][iModel] = vAngle; }
        public void SetDefaultLighting() => DefaultLightings++;
        public IEnumerable<Vector3> AllColors => Colors.SelectMany(c => c);
    }

    /// <summary>
    /// Only the elapsed game time is set; it is what each Update call here advances by.
    /// </summary>
    static GameTime Step(double ms) => new(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromMilliseconds(ms), false);

    /// <summary>
    /// Starts from Default, so fields not passed keep their default values.
    /// </summary>
    static LightingDesc Desc(eLightingStyle style, int iSpeed, int iIntensity, eLightingColor color, eLightDirection direction)
    {
        LightingDesc ld = LightingDesc.Default;
        ld.LightingStyle = style;
        ld.iSpeed = iSpeed;
        ld.iIntensity = iIntensity;
        ld.LightingColor = color;
        ld.LightDirection = direction;
        return ld;
    }

    [Fact]
    public void TheLightsChangeQuickerAsTheSpeedRisesUntilTheyStrobeEveryFrame()
    {
        LightingDesc ld = LightingDesc.Default;
        ld.iSpeed = GLOBALS.iMinLightingSpeed;
        // The period falls from 2 seconds at the lowest speed to 80 ms at speed 5, and to at most
        // about one 30 Hz frame at the top speed.
        Assert.Equal(TimeSpan.FromSeconds(2), ld.tsUpdateFrequency);
        ld.iSpeed = 5;
        Assert.Equal(80, ld.tsUpdateFrequency.TotalMilliseconds, 3);
        ld.iSpeed = GLOBALS.iMaxLightingSpeed;
        Assert.True(ld.tsUpdateFrequency.TotalMilliseconds <= 33.4);
    }

    [Fact]
    public void TheDefaultsAreNormalWhiteLightsAndTheColoredDefaultsAlternate()
    {
        LightingDesc normal = LightingDesc.Default;
        Assert.Equal((eLightingStyle.Normal, eLightingColor.White), (normal.LightingStyle, normal.LightingColor));
        Assert.InRange(normal.iSpeed, GLOBALS.iMinLightingSpeed, GLOBALS.iMaxLightingSpeed);
        Assert.InRange(normal.iIntensity, GLOBALS.iMinLightingIntensity, GLOBALS.iMaxLightingIntensity);

        LightingDesc colored = normal;
        colored.SetDefaultsColored();
        Assert.Equal((eLightingStyle.Alternating, eLightingColor.Colored, eLightDirection.Varying), (colored.LightingStyle, colored.LightingColor, colored.LightDirection));
    }

    [Fact]
    public void NormalLightingSetsTheDefaultsAndLeavesTheObjectsAlone()
    {
        LitGroup group = new();
        LightingManager manager = new();
        manager.SetNewLightableObjectsGroup(LightableObjectsGroupIndex.Avatars, group);
        // Registering a group under the default Normal style calls SetDefaultLighting once.
        Assert.Equal(1, group.DefaultLightings);

        manager.Update(Step(5000));
        Assert.All(group.AllColors, c => Assert.Equal(Vector3.Zero, c));
    }

    [Fact]
    public void AStrobeComesOnAtEachResetAndGoesOffAfterItsIntensityShareOfThePeriod()
    {
        LitGroup group = new();
        LightingManager manager = new();
        manager.SetNewLightableObjectsGroup(LightableObjectsGroupIndex.Avatars, group);
        // At 50 ms the first 80 ms period has not ended, so nothing is lit. At 80 ms the reset
        // lights every mesh white with one shared direction. At 100 ms, 20 ms into the period, the
        // lights are still on. At 125 ms, 45 ms in, they are past 50% of 80 = 40 ms, so they are
        // lit black.
        manager.SetLightingDesc(Desc(eLightingStyle.Strobe, 5, 50, eLightingColor.White, eLightDirection.Identical));   // 80 ms

        manager.Update(Step(50));
        Assert.All(group.AllColors, c => Assert.Equal(Vector3.Zero, c));
        manager.Update(Step(30));
        Assert.All(group.AllColors, c => Assert.Equal(Vector3.One, c));
        Assert.Single(group.Directions.SelectMany(d => d).Distinct());
        manager.Update(Step(20));
        Assert.All(group.AllColors, c => Assert.Equal(Vector3.One, c));
        manager.Update(Step(25));
        Assert.All(group.AllColors, c => Assert.Equal(Color.Black.ToVector3(), c));
    }

    [Fact]
    public void AFastStrobeFlipsEveryUpdate()
    {
        LitGroup group = new();
        LightingManager manager = new();
        manager.SetNewLightableObjectsGroup(LightableObjectsGroupIndex.SceneModels, group);
        // At the top speed the light flips on each Update even with 1 ms steps, so three updates
        // give one color, then another, then the first again.
        manager.SetLightingDesc(Desc(eLightingStyle.Strobe, GLOBALS.iMaxLightingSpeed, 50, eLightingColor.White, eLightDirection.Identical));

        manager.Update(Step(1));
        Vector3 first = group.Colors[0][0];
        manager.Update(Step(1));
        Assert.NotEqual(first, group.Colors[0][0]);
        manager.Update(Step(1));
        Assert.Equal(first, group.Colors[0][0]);
    }

    [Fact]
    public void AlternatingLightsRelightAtEachResetWithTheirColorsAndDirections()
    {
        LitGroup group = new();
        LightingManager manager = new();
        manager.SetNewLightableObjectsGroup(LightableObjectsGroupIndex.Avatars, group);
        manager.SetLightingDesc(Desc(eLightingStyle.Alternating, 5, GLOBALS.iMaxLightingIntensity, eLightingColor.White, eLightDirection.Varying));

        // One 80 ms step reaches the first reset. At full intensity white is Vector3.One, and
        // Varying gives unit directions that are not all the same.
        manager.Update(Step(80));
        Assert.All(group.AllColors, c => Assert.Equal(Vector3.One, c));
        Assert.All(group.Directions.SelectMany(d => d), d => Assert.Equal(1f, d.Length(), 3));
        Assert.True(group.Directions.SelectMany(d => d).Distinct().Count() > 1);

        Vector3[] palette = { Color.White.ToVector3(), Color.Red.ToVector3(), Color.Orange.ToVector3(), Color.Yellow.ToVector3(), Color.Green.ToVector3(), Color.Blue.ToVector3(), Color.Purple.ToVector3() };
        // Colored with Identical: across 20 periods every color comes from the seven-color
        // palette, all meshes share one direction, and more than two colors turn up.
        manager.SetLightingDesc(Desc(eLightingStyle.Alternating, 5, GLOBALS.iMaxLightingIntensity, eLightingColor.Colored, eLightDirection.Identical));
        HashSet<Vector3> seen = new();
        for (int i = 0; i < 20; i++)
        {
            manager.Update(Step(80));
            Assert.All(group.AllColors, c => Assert.Contains(c, palette));
            Assert.Single(group.Directions.SelectMany(d => d).Distinct());
            seen.UnionWith(group.AllColors);
        }
        Assert.True(seen.Count > 2);
    }
}
