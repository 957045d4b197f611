using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// One avatar in the scene: owner data, rating stats, position and size, and the idle and dance
    /// choices. It also owns the wrapper that animates and draws it.
    /// </summary>
    public class AvatarFrame
    {
        AvatarAndOwner  m_AvatarAndOwner;
        AvatarStats m_AvatarStats; 
        AvatarPosition m_AvatarPosition; 

        Microsoft.Xna.Framework.GamerServices.AvatarDescription m_AvatarDescription; //holds visual representaion of avatar A1
        //actually m_AvatarPosition above is a combxn of teh positions Vector3 and the size float
        Microsoft.Xna.Framework.Vector2 m_vScreenPositionOfAvatar2D; //projected screen position, used for drawing debug text

        Microsoft.Xna.Framework.Vector3 m_vAvatarRotation; //note this is just temporary and probably should not be set up as something we keep track of - it should just be stored inside an anim track manager

        AvatarWrapperCustom                 m_AvatarWrapperCustom;
        bool                     m_bFirstUpdateHappened;

        Camera m_Camera; //we need to store this becuase of the xna RENDERING model WTF - because when we render later, we have to pass in the view and projection matrix - we don't want to run a 3d projection twice when we can just cache it in here

        //new animation data for custom and preset animation data kinds of things
        GenericAnimation m_IdleAnimation;
        GenericAnimation m_DanceAnimation;
        /// <summary>
        /// When true, setters leave the chosen animations alone unless called with bOverride.
        /// </summary>
        bool             m_bIsSpecificDanceAnimation; //whether or not this animation should be superceeded by the selected animation, e.g. if this avatar is selected, don't change it's dance

        public AvatarFrame(AvatarAndOwner p_AvatarAndOwner, bool bIsSpecific, GenericAnimation IdleAnimation, GenericAnimation DanceAnimation)
        {
            m_AvatarAndOwner = p_AvatarAndOwner;
            m_AvatarStats = new AvatarStats();
            m_vAvatarRotation = Vector3.Zero;
            // The description is rebuilt from the owner's raw avatar bytes.
            m_AvatarDescription = new AvatarDescription(p_AvatarAndOwner.m_bRawData);
            m_AvatarWrapperCustom = new AvatarWrapperCustom( m_AvatarDescription );
            m_bFirstUpdateHappened = false;
            m_vScreenPositionOfAvatar2D = new Vector2();
            m_IdleAnimation = new GenericAnimation( IdleAnimation );
            m_DanceAnimation = new GenericAnimation( DanceAnimation );
            m_bIsSpecificDanceAnimation = bIsSpecific;
        }

        //ACCESSORS
        public AvatarDescription AvatarDescription { get { return m_AvatarDescription; } }
        public Vector3 AmbientLightColor { get { return m_AvatarWrapperCustom.AmbientLightColor; } set { m_AvatarWrapperCustom.AmbientLightColor = value; } }
        public Vector3 LightColor { get { return m_AvatarWrapperCustom.LightColor; } set { m_AvatarWrapperCustom.LightColor = value; } }
        public Vector3 LightDirection { get { return m_AvatarWrapperCustom.LightDirection; } set { m_AvatarWrapperCustom.LightDirection = value; } }

        public Vector3 Position { get { return m_AvatarPosition.m_v; } }
        public AvatarPosition AvatarPosition { get { return m_AvatarPosition; } }
        /// <summary>
        /// The centre is raised by half the size. For example, m_v.Y = 0 and size 2 give Y = 1, so
        /// the sphere of radius 1 spans from the feet at 0 to 2.
        /// </summary>
        public Vector3 MidPosition { get { Vector3 vMidPos = m_AvatarPosition.m_v; float fRad = m_AvatarPosition.m_fSize / 2.0f;  vMidPos.Y += fRad; return vMidPos;  } }
        public AvatarAndOwner AvatarAndOwner { get { return m_AvatarAndOwner; } }

        public float AnimationSpeed
        {
            set
            {
                m_AvatarWrapperCustom.AnimationSpeed = value;
            }
            get
            {
                return m_AvatarWrapperCustom.AnimationSpeed;
            }
        }

        public bool FollowMode
        {
            set
            {
                m_AvatarWrapperCustom.FollowMode = value;
            }
            get
            {
                return m_AvatarWrapperCustom.FollowMode;
            }
        }
        public FullBoneList FollowBoneList
        {
            set
            {
                m_AvatarWrapperCustom.FollowBoneList = value;
            }
            get
            {
                return m_AvatarWrapperCustom.FollowBoneList;
            }
        }


        /// <summary>
        /// Must be called before Update, because Update projects through m_Camera.
        /// </summary>
        public void UpdateCamera( Camera p_Camera )
        {
            m_Camera = p_Camera;
            m_AvatarWrapperCustom.View = m_Camera.ViewMatrix;
            m_AvatarWrapperCustom.Projection = m_Camera.ProjectionMatrix;
        }
       
        //METHODS
        public void SetStats( eRatingCategory p_Category, float p_fRating, uint p_uiCount )
        {
            m_AvatarStats = new AvatarStats( p_Category, p_fRating, p_uiCount );
        }
        public void SetPosition( AvatarPosition p_AvatarPosition )
        {
            m_AvatarPosition = p_AvatarPosition;
            // The wrapper gets the raw m_v here. DrawAvatarBody overwrites it with the offset
            // position before each draw.
            m_AvatarWrapperCustom.Position = p_AvatarPosition.m_v;
        }
        public void SetRotation(float p_fRotation)
        {
            m_vAvatarRotation = new Vector3(0, p_fRotation, 0);
            m_AvatarWrapperCustom.Rotation = m_vAvatarRotation;
        }
        public BoundingSphere GetBoundingSphere()
        {
            float fRad = m_AvatarPosition.m_fSize / 2.0f;
            return new BoundingSphere( MidPosition, fRad );
        }

        /// <summary>
        /// Test a ray against the bounding sphere of this avatar.
        /// </summary>
        /// <param name="ray">The ray to test</param>
        /// <returns>The distance along the ray to the intersection, or null if there is none</returns>
        public float? IntersectedByRay(Ray ray)
        {
            // Null when the ray misses the sphere.
            return this.GetBoundingSphere().Intersects(ray);
        }

        void DrawAvatarTextForSingleRating( SpriteBatch spriteBatch, AvatarAndOwner avatarAndOwner, float fAverageRating, uint uiCount, Vector2 vAvatarPosition, eFonts font, Color color, float fFontSize, eFontJustification fontJustification)
        {   
            // Each text line sits 3 units below the one before.
            SharedFonts.DrawString( spriteBatch, font,  "Owner:        " + avatarAndOwner.m_szGamerTagOwner, vAvatarPosition + new Vector2( 0.0f, 1.0f ), color, fFontSize, fontJustification );
            SharedFonts.DrawString( spriteBatch, font,  "Owner Medals: " + avatarAndOwner.m_uiMedals, vAvatarPosition + new Vector2( 0.0f, 4.0f ), color, fFontSize, fontJustification );
            SharedFonts.DrawString( spriteBatch, font,  "Comment:      " + avatarAndOwner.m_szCommentFromOwner, vAvatarPosition + new Vector2( 0.0f, 7.0f ), color, fFontSize, fontJustification );
            SharedFonts.DrawString( spriteBatch, font,  "Avg Rating:   " + fAverageRating, vAvatarPosition + new Vector2( 0.0f, 10.0f ), color, fFontSize, fontJustification );
            SharedFonts.DrawString( spriteBatch, font,  "# Ratings:    " + uiCount, vAvatarPosition + new Vector2( 0.0f, 13.0f ), color, fFontSize, fontJustification );
        }

        /// <summary>
        /// Equivalent to bOverride || !m_bIsSpecificDanceAnimation. A specific animation is
        /// replaced only when the caller overrides.
        /// </summary>
        bool ShouldWeUpdate(bool bOverride)
        {
            //no matter what, if our current animation is specific, don't allow updates unless we're overriding it here
            bool bShouldWe = false;
            if( !bOverride )
            {
                if( !m_bIsSpecificDanceAnimation )
                {
                    bShouldWe = true;
                }
            }
            else
            {
                bShouldWe = true;
            }
            return bShouldWe;
        }

        public void StartAnimationInAnimationManager(GenericAnimation g, bool bQueue)
        {
            // Only the name and category are passed on. The manager's track for that move's body
            // part plays it over the base animation.
            m_AvatarWrapperCustom.StartAnimationInAnimationManager(g.szCustomAnimation, g.Category, bQueue);
        }
        public void SetDanceAnimation(bool bIsSpecific, bool bOverride, GenericAnimation g)
        {
            if (ShouldWeUpdate(bOverride))
            {
                m_DanceAnimation = new GenericAnimation(g);
                m_bIsSpecificDanceAnimation = bIsSpecific;
            }   
        }

        public void SetRandomRotation()
        {
            //The world is kinda x is left/right, y is up/down, z is forward/backward
            m_vAvatarRotation = new Vector3(0.0f, HELPER.GetRandomFloatAbs((float)(2.0f*GLOBALS.M_PI)), 0.0f);
            m_AvatarWrapperCustom.Rotation = m_vAvatarRotation;
        }
        public void SetZeroRotation()
        {
            //The world is kinda x is left/right, y is up/down, z is forward/backward
            m_vAvatarRotation = Vector3.Zero;
            m_AvatarWrapperCustom.Rotation = m_vAvatarRotation;
        }

        public void SetDanceAnimation(bool bIsSpecific, bool bOverride, AvatarAnimationPreset preset, bool bLooping)
        {
            SetDanceAnimation( bIsSpecific, bOverride, new GenericAnimation(preset, bLooping) );
        }
        public void SetDanceAnimation(bool bIsSpecific, bool bOverride, string szCustomAnimation, bool bLooping)
        {
            SetDanceAnimation( bIsSpecific, bOverride, new GenericAnimation(szCustomAnimation, bLooping) );
        }
        public void SetIdleAnimation(bool bIsSpecific, bool bOverride, GenericAnimation g)
        {
            if (ShouldWeUpdate(bOverride))
            {
                m_IdleAnimation = new GenericAnimation(g);
                // The idle setter also writes m_bIsSpecificDanceAnimation, so a single flag guards
                // both the idle and the dance choice.
                m_bIsSpecificDanceAnimation = bIsSpecific;
            }   
        }
        public void SetIdleAnimation(bool bIsSpecific, bool bOverride, AvatarAnimationPreset preset, bool bLooping)
        {
            SetIdleAnimation( bIsSpecific, bOverride, new GenericAnimation(preset, bLooping) );
        }
        public void SetIdleAnimation(bool bIsSpecific, bool bOverride, string szCustomAnimation, bool bLooping)
        {
            SetIdleAnimation( bIsSpecific, bOverride, new GenericAnimation(szCustomAnimation, bLooping) );
        }


        public void StartIdleAnimation()
        {
            StartAnimation( m_IdleAnimation );
        }
        public void StartDanceAnimation()
        {
            StartAnimation( m_DanceAnimation );
        }
        /// <summary>
        /// Every start resets the rotation. Presets always face zero yaw, while custom animations
        /// may take a random yaw.
        /// </summary>
        void StartAnimation(GenericAnimation g)
        {
            if( g.bIsPreset )
            {
                SetZeroRotation();
                m_AvatarWrapperCustom.StartPresetAnimation( g.PresetAnimation, g.bLooping );
            }
            else
            {
                if( g.bRandomizeRotation )
                {
                    SetRandomRotation();
                }
                else
                {
                    SetZeroRotation();
                }

                m_AvatarWrapperCustom.StartCustomAnimation( g.szCustomAnimation, g.bLooping );
            }
        }
        public void JumpToRandomAnimationTime()
        {
            m_AvatarWrapperCustom.JumpToRandomAnimationTime();
        }
        public FullBoneList GetBoneList()
        {
            return m_AvatarWrapperCustom.GetBoneList();
        }  
        public void Update(GameTime gameTime)
        {
            if( !m_bFirstUpdateHappened )
            {
                m_bFirstUpdateHappened = true;
            }

            // The world matrix is identity because m_v is already in world space. Only X and Y of
            // the projected point are kept for placing text.
            Vector3 v = ScreenMath.m_LogicalViewport.Project(m_AvatarPosition.m_v, m_Camera.ProjectionMatrix, m_Camera.ViewMatrix, Microsoft.Xna.Framework.Matrix.Identity );
            m_vScreenPositionOfAvatar2D.X = v.X;
            m_vScreenPositionOfAvatar2D.Y = v.Y;

            m_AvatarWrapperCustom.Update( gameTime );
        }

        void DrawAvatarExtents( SpriteBatch spriteBatch)
        {
            SharedFonts.DrawString(spriteBatch, GLOBALS.FontAvatarDebugInfo, "C", m_vScreenPositionOfAvatar2D + new Vector2(0, 0), GLOBALS.FontAvatarDebugInfoColor, 0.25f, eFontJustification.Center);
        }
        void DrawAvatarStats( SpriteBatch spriteBatch)
        {
            //these should probably be drawn as 3d as well - with stats or text in 3d in the space and you kind of lose something - plus making it uniform scale all around in
            //space would require more thought - for now this is easier/quicketr
            if (m_AvatarStats.IsValid() )
            {
                DrawAvatarTextForSingleRating( spriteBatch, m_AvatarAndOwner, m_AvatarStats.fRating, m_AvatarStats.uiCount, m_vScreenPositionOfAvatar2D, GLOBALS.FontAvatarDebugInfo, GLOBALS.FontAvatarDebugInfoColor, 0.5f, eFontJustification.Left);
            }
            else
            {
                SharedFonts.DrawString(spriteBatch, GLOBALS.FontAvatarDebugInfo, "NO STATS FOR THIS AVATAR", m_vScreenPositionOfAvatar2D + new Vector2(0, 1), GLOBALS.FontAvatarDebugInfoColor, 0.5f, eFontJustification.Left);
            }

        }

        void DrawAvatarBody( SpriteBatch spriteBatch )
        {
            //using xna3d rendering we need to set the display position and rotation here BEFORE we draw
            //utilize the m_v position for absolute 3d space!
            if (m_bFirstUpdateHappened)
            {
                // The standing offset is added only at draw time. Position, MidPosition and the
                // bounding sphere all use the raw m_v.
                m_AvatarWrapperCustom.Position = m_AvatarPosition.m_v + GLOBALS.vStandingAvatarOffset;
                m_AvatarWrapperCustom.Rotation = m_vAvatarRotation;
                // The avatar's size is the uniform scale.
                m_AvatarWrapperCustom.Scale = m_AvatarPosition.m_fSize;
                // The matrices are sent again from the stored camera on every draw.
                m_AvatarWrapperCustom.View = m_Camera.ViewMatrix;
                m_AvatarWrapperCustom.Projection = m_Camera.ProjectionMatrix;

                m_AvatarWrapperCustom.Draw(spriteBatch);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            DrawAvatarBody(spriteBatch);
        }
    }
}
