/*
 * Holds a start and a stop integer, both public and set together by the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace GameStateManagement
{
	internal class RANGE
	{
		public int iStart;
		public int iStop;
		public RANGE(int p_iStart, int p_iStop)
		{
			this.iStart = p_iStart;
			this.iStop = p_iStop;
		}
	}
}
