/*
 * Value struct with three floats for credits text: default font size, line spacing and scroll rate
 * per second.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    internal struct CREDITSETTINGS
	{
		public	float	fDefaultFontSize;
		public	float	fLineSpacing;
		public	float	fScrollPerSecond;
	};
}
