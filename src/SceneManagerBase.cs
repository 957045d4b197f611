/*
 * Runs a 3D view made of a loaded XSI scene, a camera, a pointer cursor, a lighting manager and a
 * list of avatar frames. HandleInput sends each pad's sticks to the camera or the pointer,
 * according to the input mode and camera control type, and returns the buttons that mode uses.
 * Update ticks the camera, scene, pointer, avatars and lighting in that order. Frame-advance mode
 * can replace the avatars' elapsed time with a fixed single step or a pause. Every use of the
 * scene object happens under LoadSceneLock, so replacing it in LoadNewScene cannot overlap
 * playback changes, updates or drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace GameStateManagement
{
	internal class SceneManagerBase
	{
		private Pointer m_Pointer;
		private XSIScene m_XSIScene;
		private Camera m_Camera;
		private CameraControlType m_CameraType;
		protected LightingManager m_LightingManager;
		protected List<AvatarFrame> m_AvatarFrame;
		private Vector3 m_InitialCameraPosition;
		private Vector3 m_InitialCameraInterest;
		private InputMode m_InputMode;
		private FRAMEADVANCEMODE m_FrameAdvanceMode;
		protected bool m_bFreeStyle;
		protected float m_fAnimationSpeed = 1f;
		private object LoadSceneLock = new object();
		public SceneManagerBase(string szSceneListFile)
		{
			this.m_LightingManager = new LightingManager();
			this.InitScene(szSceneListFile, out this.m_Camera);
			this.m_Pointer = new Pointer(SharedGraphics.m_texFist, SharedGraphics.m_fFistSize);
			this.m_FrameAdvanceMode = new FRAMEADVANCEMODE(false, FRAMEADVANCECOMMAND.DoNothing);
			this.m_InputMode = InputMode.Camera;
			this.m_AvatarFrame = new List<AvatarFrame>();
		}
		protected AvatarFrame GetClosestPointedToAvatar()
		{
			// int.MaxValue marks that nothing was hit. Only avatars whose ray test returns a
			// distance count, and the strict comparison keeps the lower index on a tie.
			float fClosestDistance = float.MaxValue;
			int iClosestAvatar = int.MaxValue;
			Ray ray = this.m_Pointer.CalculateCursorRay(this.m_Camera.ProjectionMatrix, this.m_Camera.ViewMatrix);
			for (int i = 0; i < this.m_AvatarFrame.Count; i++)
			{
				if (this.m_AvatarFrame[i] != null)
				{
					float? fDistance = this.m_AvatarFrame[i].IntersectedByRay(ray);
					if (fDistance.HasValue && fDistance.Value < fClosestDistance)
					{
						fClosestDistance = fDistance.Value;
						iClosestAvatar = i;
					}
				}
			}
			if (iClosestAvatar == int.MaxValue)
			{
				return null;
			}
			return this.m_AvatarFrame[iClosestAvatar];
		}
		private void HandleInputCamera(int iControllerIndex, GamePadState state)
		{
			// Each invert option flips the sign of its stick axis. The 0.02 factors turn stick
			// deflection in [-1, 1] into a per-update camera step.
			float fInvertX = GLOBALS.Options.bInvertXAxis ? -1f : 1f;
			float fInvertY = GLOBALS.Options.bInvertYAxis ? -1f : 1f;
			// A fully pressed right trigger gives -0.5 and a fully pressed left trigger gives 0.5,
			// and pressing both cancels out.
			float fDolly = (state.Triggers.Right - state.Triggers.Left) * -0.5f;
			switch (this.m_CameraType)
			{
			case CameraControlType.OrbitManual:
				this.OrbitCamera(state.ThumbSticks.Right.X * -0.02f * fInvertX, state.ThumbSticks.Right.Y * -0.02f * fInvertY);
				this.DollyCamera(fDolly, 0f, false);
				return;
			// In auto orbit the horizontal turn comes from ProcessAutoOrbit, so the stick only
			// tilts the camera vertically here.
			case CameraControlType.OrbitAuto:
				this.OrbitCamera(0f, state.ThumbSticks.Right.Y * -0.02f * fInvertY);
				this.DollyCamera(fDolly, 0f, false);
				return;
			// Free roam ignores the X invert option for rotation, pans with the left stick, and
			// dollies with the interest point moving along.
			case CameraControlType.FreeRoam:
				this.RotateCamera(state.ThumbSticks.Right.X * 0.02f, state.ThumbSticks.Right.Y * -0.02f * fInvertY);
				this.PanCamera(state.ThumbSticks.Left.X * 0.02f, state.ThumbSticks.Left.Y * 0.02f);
				this.DollyCamera(fDolly, 0f, true);
				return;
			default:
				return;
			}
		}
		private void HandleInputGeneric(InputState input)
		{
			for (int i = 0; i < input.CurrentGamePadStates.Length; i++)
			{
				// Pads whose capabilities lack an X axis on either thumbstick are skipped
				// entirely.
				GamePadCapabilities capabilities = GamePad.GetCapabilities((PlayerIndex)i);
				if (capabilities.HasRightXThumbStick && capabilities.HasLeftXThumbStick)
				{
					GamePadState state = input.CurrentGamePadStates[i];
					switch (this.m_InputMode)
					{
					case InputMode.Camera:
						this.HandleInputCamera(i, state);
						break;
					case InputMode.Pointer:
						// The right stick sets a pointer velocity of up to 100 units per axis. Y
						// is negated because stick up is positive while screen Y grows downward.
						this.MovePointer(state.ThumbSticks.Right * new Vector2(100f, -100f));
						break;
					}
				}
			}
		}
		private void HandleInputButtons(InputState input)
		{
		}
		public void FakeHandleInputPriorToStart()
		{
			// Applies one auto-orbit step without reading any pad input.
			this.ProcessAutoOrbit();
		}
		public Buttons HandleInput(InputState input)
		{
			Buttons result = 0;
			this.HandleInputGeneric(input);
			this.HandleInputButtons(input);
			if (this.m_CameraType == CameraControlType.OrbitAuto)
			{
				this.ProcessAutoOrbit();
			}
			switch (this.m_InputMode)
			{
			case InputMode.Camera:
				// Left stick directions are added when the global camera option is free roam,
				// which is read from the options and not from m_CameraType.
				result = (Buttons.RightThumbstickUp | Buttons.RightThumbstickDown | Buttons.RightThumbstickLeft | Buttons.RightThumbstickRight | Buttons.LeftTrigger | Buttons.RightTrigger);
				if (GLOBALS.Options.cct == CameraControlType.FreeRoam)
				{
					result |= (Buttons.LeftThumbstickUp | Buttons.LeftThumbstickDown | Buttons.LeftThumbstickLeft | Buttons.LeftThumbstickRight);
				}
				break;
			case InputMode.Pointer:
				result = (Buttons.RightThumbstickUp | Buttons.RightThumbstickDown | Buttons.RightThumbstickLeft | Buttons.RightThumbstickRight | Buttons.X);
				break;
			}
			return result;
		}
		private void ProcessAutoOrbit()
		{
			// Speed setting 1 gives 0.0008 and each step up adds 0.0008, so setting 5 gives 0.004.
			// That becomes -0.004 for the Right direction and 0.004 for Left.
			float fOrbitAmount = 0.0008f + 0.0008f * (GLOBALS.Options.iAutoOrbitSpeed - 1f);
			fOrbitAmount *= -1f;
			float fDirection = GLOBALS.Options.autoOrbitDirection == AutoOrbitDirection.Right ? 1f : -1f;
			fOrbitAmount *= fDirection;
			this.OrbitCamera(fOrbitAmount, 0f);
		}
		public void SetInputMode(InputMode p_InputMode)
		{
			this.m_InputMode = p_InputMode;
		}
		public void StartPlayback()
		{
			lock (this.LoadSceneLock)
			{
				this.m_XSIScene.SetPlaybackStatus(true);
			}
		}
		public void StopPlayback()
		{
			lock (this.LoadSceneLock)
			{
				this.m_XSIScene.SetPlaybackStatus(false);
			}
		}
		private void MovePointer(Vector2 vSpeed)
		{
			this.m_Pointer.SetMovementVector(vSpeed);
		}
		private void PanCamera(float x, float y)
		{
			this.m_Camera.Pan(x, y);
		}
		private void DollyCamera(float x, float y, bool bMoveInterestToo)
		{
			this.m_Camera.Dolly(x, y, bMoveInterestToo);
		}
		private void OrbitCamera(float x, float y)
		{
			this.m_Camera.Orbit(x, y);
		}
		private void RotateCamera(float x, float y)
		{
			this.m_Camera.Rotate(x, y);
		}
		public void SetCameraControlType(CameraControlType type)
		{
			this.m_CameraType = type;
		}
		public void SetDanceAnimationSpeed(float f)
		{
			// The value is pushed to every avatar now in the list and kept in the field for
			// derived classes.
			this.m_fAnimationSpeed = f;
			foreach (AvatarFrame current in this.m_AvatarFrame)
			{
				current.AnimationSpeed = this.m_fAnimationSpeed;
			}
		}
		public bool InFrameAdvanceMode()
		{
			return this.m_FrameAdvanceMode.bEnabled;
		}
		public void SetFrameAdvanceMode(FRAMEADVANCECOMMAND p_Command)
		{
			this.m_FrameAdvanceMode.Set(true, p_Command);
		}
		public void DisableFrameAdvanceMode()
		{
			this.m_FrameAdvanceMode.Set(false, FRAMEADVANCECOMMAND.DoNothing);
		}
		public void SetCameraFieldOfView(float f)
		{
			this.m_Camera.FieldOfView = f;
		}
		/// <summary>
		/// Position and size are interpolated linearly: fAmount 0 gives a1, fAmount 1 gives a2, and
		/// values outside that range extrapolate.
		/// </summary>
		public AvatarPosition Lerp(AvatarPosition a1, AvatarPosition a2, float fAmount)
		{
			return new AvatarPosition
			{
				m_v = Vector3.Lerp(a1.m_v, a2.m_v, fAmount),
				m_fSize = a1.m_fSize + (a2.m_fSize - a1.m_fSize) * fAmount
			};
		}
		public void InitiateCameraMoveToDefaultViewFreestyle()
		{
			CameraRotationSettings rotationSettings = new CameraRotationSettings(GLOBALS.InitialCameraPositionFreestyle, GLOBALS.InitialCameraInterestFreestyle);
			this.m_Camera.InitiateMoveInterest(GLOBALS.InitialCameraInterestFreestyle, rotationSettings);
		}
		public void InitiateCameraMoveToDefaultView()
		{
			CameraRotationSettings rotationSettings = new CameraRotationSettings(GLOBALS.InitialCameraPosition, GLOBALS.InitialCameraInterest);
			this.m_Camera.InitiateMoveInterest(GLOBALS.InitialCameraInterest, rotationSettings);
		}
		public void InitiateCameraMoveToAutoOrbitStart(int iHeight, int iDistance)
		{
			// Maps the height setting to an angle. iHeight 1 gives dHeight 9 and an angle of
			// 0.9·π/2, while iHeight 10 gives 1 and 0.1·π/2, so higher settings give smaller
			// angles.
			double dHeight = iHeight - 1.0;
			dHeight *= 0.8888888888888888;
			dHeight += 1.0;
			dHeight = 10.0 - dHeight;
			double dAngle = Math.PI / 2.0 * dHeight / 10.0;
			// Setting 1 gives the closest distance, and each step adds a tenth of the span between
			// closest and furthest, so setting 11 would reach the furthest.
			double dDistance = (iDistance - 1) / 10.0;
			dDistance *= GLOBALS.fFurthestDistanceToAvatar - GLOBALS.fClosestDistanceToAvatar;
			dDistance += GLOBALS.fClosestDistanceToAvatar;
			CameraRotationSettings rotationSettings = new CameraRotationSettings((float)dDistance, 3.14f, (float)dAngle);
			this.m_Camera.InitiateMoveInterest(GLOBALS.vDefaultCameraFocus, rotationSettings);
		}
		public void InitiateCameraMoveInterestOnly()
		{
			this.m_Camera.InitiateMoveInterest(GLOBALS.vDefaultCameraFocus, null);
		}
		private GameTime GetFakeGameTimeForFrameAdvanceMode(GameTime gameTime)
		{
			// TimeSpan ticks are 100 ns, so 333333 ticks is about one thirtieth of a second.
			// Forward and Backward step by that much, and DoNothing freezes avatar time.
			long ticks = gameTime.ElapsedGameTime.Ticks;
			if (this.m_FrameAdvanceMode.bEnabled)
			{
				switch (this.m_FrameAdvanceMode.Command)
				{
				case FRAMEADVANCECOMMAND.DoNothing:
					ticks = 0L;
					break;
				case FRAMEADVANCECOMMAND.Forward:
					ticks = 333333L;
					break;
				case FRAMEADVANCECOMMAND.Backward:
					ticks = -333333L;
					break;
				}
			}
			TimeSpan elapsedGameTime = new TimeSpan(ticks);
			// Only the elapsed game time is replaced. Real time, total game time and the
			// slow-running flag come from the real frame.
			return new GameTime(gameTime.TotalRealTime, gameTime.ElapsedRealTime, gameTime.TotalGameTime, elapsedGameTime, gameTime.IsRunningSlowly);
		}
		public virtual void Update(GameTime gameTime)
		{
			this.m_Camera.Update();
			lock (this.LoadSceneLock)
			{
				this.m_XSIScene.Update(gameTime);
			}
			this.m_Pointer.Update(gameTime);
			GameTime frameAdvanceGameTime = this.GetFakeGameTimeForFrameAdvanceMode(gameTime);
			foreach (AvatarFrame current in this.m_AvatarFrame)
			{
				if (current != null)
				{
					if (!this.m_bFreeStyle)
					{
						// In frame-advance mode each avatar runs at speed 1 for this update, so a
						// step covers exactly the fixed tick count. Its own speed is restored
						// afterwards.
						float animationSpeed = 0f;
						if (this.m_FrameAdvanceMode.bEnabled)
						{
							animationSpeed = current.AnimationSpeed;
							current.AnimationSpeed = 1f;
						}
						current.UpdateCamera(this.m_Camera);
						current.Update(frameAdvanceGameTime);
						if (this.m_FrameAdvanceMode.bEnabled)
						{
							current.AnimationSpeed = animationSpeed;
						}
					}
					else
					{
						// Freestyle avatars always get the real frame time, so frame-advance mode
						// does not affect them.
						current.UpdateCamera(this.m_Camera);
						current.Update(gameTime);
					}
				}
			}
			if (this.m_FrameAdvanceMode.bEnabled)
			{
				// The command is cleared after one use, so each Forward or Backward advances a
				// single step while the mode stays enabled.
				this.m_FrameAdvanceMode.Set(true, FRAMEADVANCECOMMAND.DoNothing);
			}
			this.m_LightingManager.Update(gameTime);
		}
		private void DrawPointedToText(SpriteBatch spriteBatch)
		{
			if (this.GetClosestPointedToAvatar() != null)
			{
				SharedFonts.DrawString(spriteBatch, GLOBALS.FontAvatarDebugInfo, "Currently pointing at an avatar", new Vector2(0f, -46f), GLOBALS.FontAvatarDebugInfoColor, 0.5f, eFontJustification.Left);
			}
		}
		private void DrawAvatars(SpriteBatch spriteBatch)
		{
			foreach (AvatarFrame current in this.m_AvatarFrame)
			{
				if (current != null)
				{
					current.Draw(spriteBatch);
				}
			}
		}
		public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			// Adding the negated view translation removes the camera position from the skybox view
			// matrix and keeps only its rotation.
			Vector3 translation = this.m_Camera.ViewMatrix.Translation;
			translation *= -1f;
			Matrix viewMatrixSkybox = this.m_Camera.ViewMatrix * Matrix.CreateTranslation(translation);
			// Any non-default picture mode replaces the scene with a flat clear colour indexed by
			// the mode, and avatars are still drawn over it.
			if (GLOBALS.Options.PictureMode != GLOBALS.PictureMode.Default)
			{
				GLOBALS.GraphicsDevice.Clear(GLOBALS.PictureModeColors[(int)GLOBALS.Options.PictureMode]);
			}
			else
			{
				lock (this.LoadSceneLock)
				{
					this.m_XSIScene.Draw(gameTime, this.m_Camera.ProjectionMatrix, this.m_Camera.ViewMatrix, this.m_Camera.ProjectionMatrix, viewMatrixSkybox);
				}
			}
			this.DrawAvatars(spriteBatch);
			// The count is the list length, null slots included, with a floor of 1 so an empty
			// list reports one.
			GLOBALS.iNumberOfAvatarsOnScreen = this.m_AvatarFrame.Count;
			if (GLOBALS.iNumberOfAvatarsOnScreen < 1)
			{
				GLOBALS.iNumberOfAvatarsOnScreen = 1;
			}
		}
		private void UpdateLightingManagerWithNewScene()
		{
			// The new scene's models are registered as the scene-model lighting group. This runs
			// inside LoadNewScene's lock.
			LightableSceneModels newLightableObjectsGroup = new LightableSceneModels(this.m_XSIScene.Models.ToArray());
			this.m_LightingManager.SetNewLightableObjectsGroup(LightableObjectsGroupIndex.SceneModels, newLightableObjectsGroup);
		}
		public void LoadNewScene(string szSceneListFile)
		{
			lock (this.LoadSceneLock)
			{
				// The fresh scene is built, loaded and started while the lock is held, so an
				// update or draw waiting on the lock never sees it half loaded.
				this.m_XSIScene = new XSIScene();
				this.m_XSIScene.Initialize(GLOBALS.GraphicsDevice, GLOBALS.ContentManager);
				this.m_XSIScene.LoadContent(szSceneListFile);
				this.m_XSIScene.SetPlaybackStatus(true);
				this.UpdateLightingManagerWithNewScene();
			}
		}
		private void InitCamera(out Camera p_Camera)
		{
			this.m_InitialCameraPosition = GLOBALS.InitialCameraPosition;
			this.m_InitialCameraInterest = GLOBALS.InitialCameraInterest;
			// The aspect ratio comes from the display mode, not from the back buffer.
			float aspectRatio = GLOBALS.GraphicsDevice.DisplayMode.AspectRatio;
			this.m_CameraType = CameraControlType.OrbitManual;
			p_Camera = new Camera(this.m_InitialCameraPosition, this.m_InitialCameraInterest, GLOBALS.Options.iFieldOfView, aspectRatio, GLOBALS.m_fDefaultClipPlaneNear, GLOBALS.m_fDefaultClipPlaneFar);
		}
		private void InitScene(string szSceneList, out Camera p_Camera)
		{
			this.LoadNewScene(szSceneList);
			this.InitCamera(out p_Camera);
		}
	}
}
