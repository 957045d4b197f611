/*
 * Shows a rolling list of up to six debug text lines on screen. Each new message restarts a timer
 * that keeps the list fully opaque for two seconds, then fades it out over one and a half seconds.
 * AddDebugMessage shifts the lines up and sets the Displaying state. Update moves from Displaying
 * to Fading to NonVisible by elapsed time and clears every line at the end, and Draw picks the
 * alpha from the state. AddDebugMessage does nothing until Initialize has created the line array,
 * and calls to it are compiled away unless DEBUG is defined.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace GameStateManagement
{
	public class ErrorComponent : DrawableGameComponent
	{
		private enum ErrorComponentState
		{
			NonVisible,
			Displaying,
			Fading
		}
		public const uint uiNumDebugScreenTextMessages = 6u;
		private string[] m_szDebugMessages;
		private SpriteBatch spriteBatch;
		private bool m_bInitialized;
		/// <summary>
		/// Starts as NonVisible, the enum's default value, so nothing is drawn until the first
		/// message arrives.
		/// </summary>
		private ErrorComponent.ErrorComponentState m_State;
		/// <summary>
		/// Both times are milliseconds measured from the last AddDebugMessage, so fading runs from
		/// 2000 to 3500 ms elapsed.
		/// </summary>
		private readonly int iMessageDurationMS = 2000;
		private readonly int iMessageFadeoutMS = 1500;
		private Timer m_TimerSinceLastUpdated = new Timer();
		public ErrorComponent(Game game) : base(game)
		{
			this.m_bInitialized = false;
			this.m_TimerSinceLastUpdated.Start();
		}
		public override void Initialize()
		{
			base.Initialize();
			this.m_szDebugMessages = new string[uiNumDebugScreenTextMessages];
			for (int i = 0; i < this.m_szDebugMessages.Length; i++)
			{
				this.m_szDebugMessages[i] = null;
			}
			this.spriteBatch = new SpriteBatch(base.GraphicsDevice);
			this.m_bInitialized = true;
		}
		public override void Update(GameTime gameTime)
		{
			switch (this.m_State)
			{
			case ErrorComponent.ErrorComponentState.NonVisible:
				return;
			case ErrorComponent.ErrorComponentState.Displaying:
				if (this.m_TimerSinceLastUpdated.GetElapsedMS() > (float)this.iMessageDurationMS)
				{
					this.m_State = ErrorComponent.ErrorComponentState.Fading;
				}
				break;
			case ErrorComponent.ErrorComponentState.Fading:
				if (this.m_TimerSinceLastUpdated.GetElapsedMS() > (float)(this.iMessageDurationMS + this.iMessageFadeoutMS))
				{
					this.m_State = ErrorComponent.ErrorComponentState.NonVisible;
					for (int i = 0; i < this.m_szDebugMessages.Length; i++)
					{
						this.m_szDebugMessages[i] = null;
					}
				}
				break;
			}
			base.Update(gameTime);
		}
		public override void Draw(GameTime gameTime)
		{
			int iFirstLine = 0;
			// With iFirstLine at 0, slot 0 sits at logical y -46 and each further slot is 5 units
			// lower, so slot 5 is at -21.
			float fFirstLineY = -46f + 5f * iFirstLine;
			Color color = new Color();
			switch (this.m_State)
			{
			case ErrorComponent.ErrorComponentState.NonVisible:
				return;
			case ErrorComponent.ErrorComponentState.Displaying:
				color = Color.White;
				color.A = 255;
				break;
			case ErrorComponent.ErrorComponentState.Fading:
				color = Color.White;
				{
					float fFadeElapsedMS = this.m_TimerSinceLastUpdated.GetElapsedMS() - (float)this.iMessageDurationMS;
					// Alpha falls linearly across the fade window: at 2750 ms elapsed,
					// fFadeElapsedMS is 750 and fAlpha is 0.5, which gives A = 127.
					float fAlpha = 1f - fFadeElapsedMS / this.iMessageFadeoutMS;
					fAlpha = MathHelper.Clamp(fAlpha, 0f, 1f);
					color.A = (byte)(255f * fAlpha);
					break;
				}
			}
			for (int i = 0; i < this.m_szDebugMessages.Length; i++)
			{
				if (this.m_szDebugMessages[i] != null)
				{
					SharedFonts.DrawString(this.spriteBatch, GLOBALS.FontDebugErrorText, this.m_szDebugMessages[i], new Vector2(0f, fFirstLineY + 5f * i), color, 0.25f, eFontJustification.Left);
				}
			}
		}
		[Conditional("DEBUG")]
		public void AddDebugMessage(string szMessage)
		{
			if (this.m_bInitialized)
			{
				// Slot 0 is dropped and every other slot moves up one, so the newest message
				// always lands in the last slot and is drawn lowest.
				for (int i = 0; i < this.m_szDebugMessages.Length - 1; i++)
				{
					this.m_szDebugMessages[i] = this.m_szDebugMessages[i + 1];
				}
				this.m_szDebugMessages[this.m_szDebugMessages.Length - 1] = szMessage;
				this.m_TimerSinceLastUpdated.Start();
				this.m_State = ErrorComponent.ErrorComponentState.Displaying;
			}
		}
		[Conditional("DEBUG")]
		public void AddWarningScreen(string szMessage)
		{
		}
	}
}
