/*
 * Bundles a texture, a size and a cycle period in milliseconds, all set together by the
 * constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace GameStateManagement
{
	public struct TiledSpriteBackgroundDesc
	{
		public Texture2D texBackground;
		public float fBackgroundSize;
		public float fCycleFrequencyInMS;
		public TiledSpriteBackgroundDesc(Texture2D p_texBackground, float p_fBackgroundSize, float p_fCycleFrequencyInMS)
		{
			this.texBackground = p_texBackground;
			this.fBackgroundSize = p_fBackgroundSize;
			this.fCycleFrequencyInMS = p_fCycleFrequencyInMS;
		}
	}
}
