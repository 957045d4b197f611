/*
 * Declares two small enums: one choosing user or generic data storage, the other whether stacking
 * starts from the top or the bottom.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    internal enum DATASTORETYPE
    {
        DataStoreUser,
        DataStoreGeneric,
    }

    internal enum StackDirection
    {
        FromTop,
        FromBottom
    };

}
