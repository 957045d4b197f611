using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// How the scene is lit: the style, how fast and how strongly the lights change,
    /// their color and direction. Saved with the options.
    /// </summary>
    public struct LightingDesc
    {
        public eLightingStyle LightingStyle;
        public int iSpeed;                      // GLOBALS.iMinLightingSpeed to GLOBALS.iMaxLightingSpeed
        public int iIntensity;                  // GLOBALS.iMinLightingIntensity to GLOBALS.iMaxLightingIntensity, a percentage
        public eLightingColor LightingColor;
        public eLightDirection LightDirection;
        public bool bProcessModelsSeparately;   // each avatar and scene model gets lights of its own

        /// <summary>
        /// How often the lights change: quicker with the square of the speed, so that the
        /// fastest speeds strobe every frame.
        /// </summary>
        public TimeSpan tsUpdateFrequency
        {
            // Speed 3 gives 2000 / 9, about 222 ms; speed 10 gives 20 ms. iSpeed must not be zero,
            // because 2000.0 / 0 is infinity and TimeSpan.FromMilliseconds throws for it.
            get { return TimeSpan.FromMilliseconds( 2000.0 / ( iSpeed * iSpeed ) ); }
        }

        public void SetDefaults()
        {
            LightingStyle = eLightingStyle.Normal;
            iSpeed = 3;
            iIntensity = 50;
            LightingColor = eLightingColor.White;
            LightDirection = eLightDirection.Identical;
            bProcessModelsSeparately = true;
        }

        public void SetDefaultsColored()
        {
            // SetDefaults runs first so that the speed and bProcessModelsSeparately keep their
            // normal values.
            SetDefaults();
            LightingStyle = eLightingStyle.Alternating;
            iIntensity = 70;
            LightingColor = eLightingColor.Colored;
            LightDirection = eLightDirection.Varying;
        }

        public static LightingDesc Default
        {
            get
            {
                // A bare new LightingDesc() has iSpeed 0, so SetDefaults has to run before
                // tsUpdateFrequency is read.
                LightingDesc ld = new LightingDesc();
                ld.SetDefaults();
                return ld;
            }
        }
    }
}
