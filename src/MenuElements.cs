using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
	/// <summary>
	/// Fonts for the Menu:
	/// Pescadero - Larger for title items
	/// Miramonte - Main menu items
	/// Gamefont - Mini Guide
	/// </summary>
	public enum eFonts
	{
		Miramonte_Bold,
		Pescadero_Bold,
		Gamefont,
		/// <summary>
		/// MAX counts the fonts and is not a font itself.
		/// </summary>
		MAX,
	}
    
    /// <summary>
	/// Alignment or justification of a string of text for positioning the string correctly. The string
	/// is positioned to the left or right of the Vector2 object or horizontally centered.
	/// </summary>
	public enum eFontJustification
	{
		/// <summary>
		/// Horizontally centers the string on the Vector2 object
		/// </summary>
		Center,

		/// <summary>
		/// Positions the string to the right of the Vector2 object
		/// </summary>
		Left,
	}
}
