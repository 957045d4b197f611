/*
 * Drives per-mesh directional lighting for a group of lightable objects according to a
 * LightingDesc. SetLightingDesc either restores the group's default lighting or splits the meshes
 * into sections, one per potential section of the group or a single one spanning every mesh. Each
 * mesh gets a color slot and a light direction slot. Each Update lets the current style, random
 * percentage lighting, strobe or normal, rewrite those slots and then pushes every slot to the
 * group by section and mesh index.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    public class SectionListManager
    {
        /// <summary>
        /// Palette for colored lighting; GetRandomColor picks an entry by taking a random integer
        /// modulo the array length.
        /// </summary>
        private static Vector3[] m_vcPossibleColors =
	    { Color.White.ToVector3(), 
          Color.Red.ToVector3(),
          Color.Orange.ToVector3(),
          Color.Yellow.ToVector3(),
          Color.Green.ToVector3(),
          Color.Blue.ToVector3(),
          Color.Purple.ToVector3()
        };

        ILightableObjectGroup m_LightableObjectGroup;
        LightingDesc m_LightingDesc;

        Section[] m_Sections;

        /// <summary>
        /// Strobe phase kept across Update calls; it starts false, so on the fast strobe path the
        /// first update turns every slot black.
        /// </summary>
        bool m_bStrobeOn;


        public SectionListManager( ILightableObjectGroup LightableObjectGroup, LightingDesc p_LightingDesc )
        {
            m_LightableObjectGroup = LightableObjectGroup;

            SetLightingDesc( p_LightingDesc );
        }

        public void SetLightingDesc( LightingDesc p_LightingDesc )
        {
            m_LightingDesc = p_LightingDesc;

            // Normal style hands lighting back to the group and builds no sections; for it Update
            // does nothing and SetLightingInfoOnObjects returns early.
            if( m_LightingDesc.LightingStyle == eLightingStyle.Normal )
            {
                m_LightableObjectGroup.SetDefaultLighting(); //loads up
            }
            else
            {
                int iTotalNumModels = this.GetNumTotalModels();

                if( m_LightingDesc.bProcessModelsSeparately )
                {
                    int iCurrIndex = 0;
                    // Sections are laid end to end over a running mesh index: with 3 and 4 meshes
                    // in sections 0 and 1 they cover indices 0 to 2 and 3 to 6, and a section with
                    // zero meshes gets iEnd one below iStart and so empty arrays.
                    m_Sections = new Section[m_LightableObjectGroup.PotentialSections];
                    for( int i = 0;i < m_Sections.Length;i++ )
                    {
                        m_Sections[i]   = new Section();
                        m_Sections[i].iStart      = iCurrIndex;
                        m_Sections[i].iEnd        = iCurrIndex + m_LightableObjectGroup.GetMeshesInSection(i) - 1;
                        iCurrIndex += m_LightableObjectGroup.GetMeshesInSection(i);
                    }

                }
                else
                {
                    // The one section spans every mesh, from index 0 to the total count minus one.
                    m_Sections = new Section[1]; //the selection of colors runs all stadium long, so we only need one speical selection array
                    m_Sections[0].iEnd = iTotalNumModels - 1;
                }

                for( int i = 0;i < m_Sections.Length;i++ )
                {
                    // The range is inclusive, hence the plus one; every slot starts dark, with its
                    // light pointing straight up, until an update assigns real values.
                    int iNumModelsInSection_General = m_Sections[i].iEnd - m_Sections[i].iStart + 1;
                    m_Sections[i].vcColorArray = new Vector3[iNumModelsInSection_General];
                    m_Sections[i].vLightDirArray = new Vector3[iNumModelsInSection_General];

                    for( int j = 0;j < m_Sections[i].vcColorArray.Length;j++ )
                    {
                        m_Sections[i].vcColorArray[j] = new Vector3(0, 0, 0);
                        m_Sections[i].vLightDirArray[j] = new Vector3(0, 1, 0); //arbitrarily default to pointing straight up
                    }
                }

            }

        }



        /// <summary>
        /// Picks a random horizontal unit vector; the loop retries on the zero vector because it
        /// cannot be normalized.
        /// </summary>
        private Vector3 GetSemiRandomLightDirection()
        {
            Vector3 vResult;
            do
            {
                vResult = new Vector3(); //get zeroed
                vResult.Y = 0.0f; //constrain lights to to keep it may initial creation easier - to 2D
                vResult.X = HELPER.GetRandomFloatSigned(1.0f);
                vResult.Z = HELPER.GetRandomFloatSigned(1.0f);
            } while (vResult == Vector3.Zero);// we don't want any zero vectors - we'll just loop it a second time
            vResult.Normalize();
            return vResult;
        }
        /// <summary>
        /// Unless LightDirection is Varying, every mesh of every section gets the one vector picked
        /// up front; with Varying a new vector is drawn after each assignment, so each mesh gets
        /// its own.
        /// </summary>
        private void UpdateLightDirections()
        {
            //do once for each actual (real) section
            Vector3 vDir = this.GetSemiRandomLightDirection();

            for (int i = 0; i < m_Sections.Length; i++)
            {
                for (int j = 0; j < m_Sections[i].vcColorArray.Length; j++)
                {
                    m_Sections[i].vLightDirArray[j] = vDir;
                    if (m_LightingDesc.LightDirection == eLightDirection.Varying)
                    {
                        vDir = this.GetSemiRandomLightDirection();
                    }
                }
            }
        }

        private Vector3 GetRandomColor()
        {
            return m_vcPossibleColors[HELPER.m_Random.Next() % m_vcPossibleColors.Length];
        }

        private void UpdateSectionsForPercentage(bool bResetTimer, int iMSPassed )
        {
            // New colors and directions are picked only when the caller reports a timer reset;
            // otherwise the previous pattern stays.
            if( bResetTimer )
            {
        
                Vector3 vcColor;

                for (int i = 0; i < m_Sections.Length; i++)
                {
                    for (int j = 0; j < m_Sections[i].vcColorArray.Length; j++)
                    {
                        // Next() % 101 falls in 0 to 100, so an intensity of 40 lights a mesh for
                        // 41 of those 101 values, roughly 40 percent of meshes; unlit meshes are
                        // set to black.
                        if (HELPER.m_Random.Next() % 101 <= m_LightingDesc.iIntensity)
                        {
                            if ( m_LightingDesc.LightingColor == eLightingColor.Colored )
                            {
                                vcColor = this.GetRandomColor();
                            }
                            else
                            {
                                vcColor = Color.White.ToVector3();
                            }
                        }
                        else
                        {
                            vcColor = Color.Black.ToVector3();
                        }
                        m_Sections[i].vcColorArray[j] = vcColor; 
                    }
                }

                this.UpdateLightDirections();
            }

        }

        private void SetLightingDataStrobe( bool bOn )
        {
            if( bOn )
            {

                for (int i = 0; i < m_Sections.Length; i++)
                {
                    for (int j = 0; j < m_Sections[i].vcColorArray.Length; j++)
                    {
                        if (m_LightingDesc.LightingColor == eLightingColor.Colored)
                        {
                            m_Sections[i].vcColorArray[j] = this.GetRandomColor();
                        }
                        else
                        {
                            m_Sections[i].vcColorArray[j] = Color.White.ToVector3();
                        }
                    }
                }
            }
            else
            {

                for( int k = 0;k < m_Sections.Length;k ++ )
                {
                    for( int i = 0;i < m_Sections[k].vcColorArray.Length;i ++ )
                    {
                        m_Sections[k].vcColorArray[i] = Color.Black.ToVector3(); //all sections set to false
                    }
                }
            }
        }
        private void UpdateSectionsForStrobe(bool bResetTimer, int iMSPassed)
        {
            //here if we're going faster than 30fpm - we should be hitting the strobe once per update loop
            TimeSpan ts = m_LightingDesc.tsUpdateFrequency;
            // At or below 33.4 ms per period, about 30 per second, the strobe toggles on every
            // Update call whatever the timer says.
            if (ts.TotalMilliseconds <= 33.4)
            {
                this.SetLightingDataStrobe(m_bStrobeOn); //are we on or off?
                m_bStrobeOn = !m_bStrobeOn; //flip it
            }
            else
            {
                if (m_bStrobeOn)
                {
                    // The on phase lasts the intensity's percentage of the period, truncated by
                    // integer division: a 500 ms period at intensity 40 stays lit for 200 ms.
                    int iMSOnDuration = ((int)m_LightingDesc.tsUpdateFrequency.TotalMilliseconds * m_LightingDesc.iIntensity) / 100;

                    if (iMSPassed >= iMSOnDuration)
                    {
                        this.SetLightingDataStrobe(false); //uh oh, we're on and need to shut off
                        m_bStrobeOn = false;
                    }
                }
                else
                {
                    // From off, the strobe turns back on only at a timer reset, with new colors
                    // and light directions for the new flash.
                    if (bResetTimer)
                    {
                        this.SetLightingDataStrobe(true);
                        m_bStrobeOn = true;
                        this.UpdateLightDirections();
                    }

                }
            }


        }

        private void UpdateSectionsForBright(bool bResetTimer, int iMSPassed )
        {
            //always on - we already know the color is on
        }

		private void SetLightingInfoOnObjects()
		{
			// Normal style leaves lighting to the group's defaults, so nothing is pushed.
			if (m_LightingDesc.LightingStyle == eLightingStyle.Normal)
			{
				return;
			}
			else
			{ //its an array
				for( int i = 0;i < m_Sections.Length;i ++ )
				{
					for( int j = 0;j < m_Sections[i].vcColorArray.Length;j ++ )
					{
                        // Colors and directions are passed by section index and by index within
                        // that section, not by the global mesh index.
                        m_LightableObjectGroup.SetLightingDirectional( i, j, m_Sections[i].vcColorArray[j], m_Sections[i].vLightDirArray[j]);
					}
				} 
			}
		}

        /// <summary>
        /// bResetTimer marks the start of a new period and triggers new random patterns, and
        /// iMSPassed is compared with the strobe's on duration.
        /// </summary>
        public void Update( bool bResetTimer, int iMSPassed )
        {
            switch( m_LightingDesc.LightingStyle )
            {
                case eLightingStyle.Alternating: //not a section specific thing - set the light for all at once
                    this.UpdateSectionsForPercentage( bResetTimer, iMSPassed );
                    break;
                case eLightingStyle.Strobe:
                    this.UpdateSectionsForStrobe(bResetTimer, iMSPassed);
                    break;
                case eLightingStyle.Normal:
                    this.UpdateSectionsForBright( bResetTimer, iMSPassed );
                    break;
            }

			//PERFORM LIGHTSET HERE
			this.SetLightingInfoOnObjects();

        }

        /// <summary>
        /// Sums the meshes of every potential section, the same counts SetLightingDesc uses to lay
        /// out the sections.
        /// </summary>
        int GetNumTotalModels()
        {
            int iNumTotalModels = 0;
            for( int k = 0;k < m_LightableObjectGroup.PotentialSections;k ++ )
            {
                iNumTotalModels += m_LightableObjectGroup.GetMeshesInSection(k);
            }
            return iNumTotalModels;
        }

      
    }
}
