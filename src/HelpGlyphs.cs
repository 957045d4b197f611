using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
	public class HELPGLYPHS
	{
		// all glyphs should be about the same size, probably about 7x7
		public List<TEXTUREANDSTRING> TextureAndString;
		public float fButtonSize;				// actual art should be 64 by 64 or a multiple of that
		public float fHelpTextScale;			// help text for these HelpGlyphs
		// offset applied to the start position when drawing the glyphs on the help screen
		public Vector2 vStartPositionAdjustment;
		public HELPGLYPHS()
		{
			TextureAndString = new List<TEXTUREANDSTRING>();
			fButtonSize = 7f;
			fHelpTextScale = 0.2f;
			vStartPositionAdjustment = Vector2.Zero;
		}
		/// <summary>
		/// Entries keep insertion order and duplicates; a null texture or string is stored as
		/// given.
		/// </summary>
		public void Add(Texture2D p_tex, string p_sz)
		{
			TextureAndString.Add(new TEXTUREANDSTRING(p_tex, p_sz));
		}
	}
	/// <summary>
	/// Being a struct, each list entry reads back as a copy, so change an entry by replacing it in
	/// the list.
	/// </summary>
	public struct TEXTUREANDSTRING
	{
		public Texture2D tex;
		public string sz;
		public TEXTUREANDSTRING(Texture2D p_tex, string p_sz)
		{
			tex = p_tex;
			sz = p_sz;
		}
	}
}
