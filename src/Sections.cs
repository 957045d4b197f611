/*
 * Lighting option enums, each ending in MAX as a count of its real values, plus a Section struct
 * holding a start and end with color and direction arrays.
 */
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    public enum eLightingColor
    {
        White,
        Colored,

        MAX
    }

    public enum eLightDirection
    {
        Identical,
        Varying,

        MAX
    }

    public enum eLightingStyle
    {
        Normal,
        Strobe,
        Alternating,
        MAX
    }

    struct Section
    {
        public int iStart;
        public int iEnd;
        /// <summary>
        /// These arrays are null in a default Section and are not sized here.
        /// </summary>
        public Vector3[] vcColorArray;
        public Vector3[] vLightDirArray;
    }
}
