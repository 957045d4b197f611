using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
	/// <summary>
	/// Enum for different stick positions. 
	/// None - Hasn't been set this frame
	/// Diagonal - The position is a combination of two flags( for example UpLeft has both the UP and the LEFT bit set
	/// Normal Values - Everything else
	/// </summary>
    enum StickPos
    {
        /// <summary>
        /// Values run sequentially from zero and are used directly as array indexes.
        /// </summary>
        None = 0,

        UpLeft,
        UpRight,
        DownLeft,
        DownRight,
        
        Up,
        Down,
        Left,
        Right,

        /// <summary>
        /// Count sentinel. It must stay last, because arrays are sized by it and loops stop before
        /// it.
        /// </summary>
        MAX,
    }
}
