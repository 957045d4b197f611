/*
 * Converts between a logical coordinate space centred on the screen and real pixel coordinates.
 * Init stores both sizes and builds a viewport whose origin sits at minus half the logical size.
 * Init must run before any conversion, because every method divides by the stored sizes. Logical
 * points are shifted by half the logical size and then scaled by the real-to-logical ratio, while
 * sizes use only the X ratio.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace GameStateManagement
{
	public class ScreenMath
	{
		public static Vector2 m_vRealScreenDimensions;
		public static Vector2 m_vLogicalScreenDims;
		public static Viewport m_LogicalViewport;
		public static void Init(float fLogicalX, float fLogicalY, float fRealX, float fRealY)
		{
			ScreenMath.m_vLogicalScreenDims.X = fLogicalX;
			ScreenMath.m_vLogicalScreenDims.Y = fLogicalY;
			ScreenMath.m_vRealScreenDimensions.X = fRealX;
			ScreenMath.m_vRealScreenDimensions.Y = fRealY;
			ScreenMath.m_LogicalViewport = default(Viewport);
			ScreenMath.m_LogicalViewport.Width = (int)fLogicalX;
			ScreenMath.m_LogicalViewport.Height = (int)fLogicalY;
			ScreenMath.m_LogicalViewport.X = (int)(-fLogicalX / 2f);
			ScreenMath.m_LogicalViewport.Y = (int)(-fLogicalY / 2f);
			ScreenMath.m_LogicalViewport.MinDepth = 0f;
			ScreenMath.m_LogicalViewport.MaxDepth = 1f;
		}
		public static Vector2 LogicalToScreenPoint(Vector2 v)
		{
			// With a 1280x720 logical space on a 1920x1080 screen, logical (0,0) maps to (640·1.5,
			// 360·1.5) = (960, 540).
			return new Vector2
			{
				X = (v.X + ScreenMath.m_vLogicalScreenDims.X / 2f) * (ScreenMath.m_vRealScreenDimensions.X / ScreenMath.m_vLogicalScreenDims.X),
				Y = (v.Y + ScreenMath.m_vLogicalScreenDims.Y / 2f) * (ScreenMath.m_vRealScreenDimensions.Y / ScreenMath.m_vLogicalScreenDims.Y)
			};
		}
		public static float LogicalToScreenSize(float f)
		{
			return f * ScreenMath.m_vRealScreenDimensions.X / ScreenMath.m_vLogicalScreenDims.X;
		}
		public static float ScaleFactorVs640()
		{
			// Divides by 800, so an 800-pixel-wide screen gives 1 and a 1600-pixel-wide screen
			// gives 2.
			return ScreenMath.m_vRealScreenDimensions.X / 800f;
		}
		public static float ScreenToLogicalSize(float f)
		{
			return f * ScreenMath.m_vLogicalScreenDims.X / ScreenMath.m_vRealScreenDimensions.X;
		}
		public static Vector2 ScreenToLogical(Vector2 v)
		{
			Vector2 result = Vector2.Zero;
			// Only scales and applies no half-size offset, so screen (0,0) maps to logical (0,0)
			// rather than to the logical top-left corner.
			result.X = v.X * ScreenMath.m_vLogicalScreenDims.X / ScreenMath.m_vRealScreenDimensions.X;
			result.Y = v.Y * ScreenMath.m_vLogicalScreenDims.Y / ScreenMath.m_vRealScreenDimensions.Y;
			return result;
		}
		public static Rectangle LogicalToScreenRect(Rectangle rect)
		{
			Rectangle result = default(Rectangle);
			Vector2 vScreenPos = ScreenMath.LogicalToScreenPoint(new Vector2(rect.X, rect.Y));
			result.X = (int)vScreenPos.X;
			result.Y = (int)vScreenPos.Y;
			// Both width and height use the X ratio, so when the screen's aspect differs from the
			// logical one, the height is not scaled by the Y ratio.
			result.Width = (int)ScreenMath.LogicalToScreenSize(rect.Width);
			result.Height = (int)ScreenMath.LogicalToScreenSize(rect.Height);
			return result;
		}
		public static Rectangle GetRectFromPointAndSize(Vector2 pt, float fSize)
		{
			Rectangle result = default(Rectangle);
			Vector2 vScreenPos = ScreenMath.LogicalToScreenPoint(pt);
			float fScreenSize = ScreenMath.LogicalToScreenSize(fSize);
			// The square is centred on the converted point, and each cast truncates toward zero.
			result.X = (int)(vScreenPos.X - fScreenSize / 2f);
			result.Y = (int)(vScreenPos.Y - fScreenSize / 2f);
			result.Width = (int)fScreenSize;
			result.Height = (int)fScreenSize;
			return result;
		}
	}
}
