/*
 * Wraps a loaded texture, which can be read afterwards but is set only at construction.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GameDev.GraphicUtils
{
    public class GameImage
    {
        public Texture2D Texture { get; private set; }

        public GameImage(Texture2D texture)
        {
            Texture = texture;
        }
    }
}
