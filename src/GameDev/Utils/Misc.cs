using System;
using Microsoft.Xna.Framework;

namespace GameDev.Utils
{
    public static class Misc
    {
        /// <summary>
        /// The rotation that turns a sprite facing along +X to face along the vector.
        /// </summary>
        public static float VectorToAngle(Vector2 vector)
        {
            return (float)Math.Atan2(vector.Y, vector.X);
        }
    }
}
