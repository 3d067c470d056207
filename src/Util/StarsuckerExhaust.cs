/*
 * Holds one exhaust puff that grows and fades a little on every update.
 */
using Microsoft.Xna.Framework;

namespace Starsuckers.Util
{
    public class StarsuckerExhaust
	{
        public const float ScaleAdd = 0.001f;

        public const float TransparencyAdd = -0.005f;

        public Vector2 Position{get;private set;}

        public float Scale{get;private set;}

        public float Transparency{get;private set;}

        public StarsuckerExhaust(Vector2 position)
        {
            this.Position = position;
            this.Scale = 0.5f;
            this.Transparency = 0.5f;
        }

        public void Update(GameTime gameTime)
        {
            // Starting from 0.5, the transparency reaches zero after about 100 updates, by which
            // time the scale has grown to about 0.6.
            this.Scale += ScaleAdd;
            this.Transparency += TransparencyAdd;
        }

        public bool RemoveMe
        {
            get
            {
                // Reading this clamps a negative transparency to 0 as a side effect, so the puff
                // is never drawn with a negative alpha.
                if (this.Transparency < 0)
                    this.Transparency = 0;
                return this.Transparency == 0;
            }
        }
    }
}
