using GameDev.Sprites;
using Microsoft.Xna.Framework;

namespace GameDev.Utils
{
    /// <summary>
    /// Follows a sprite: its Position is the sprite's position plus a fixed offset.
    /// </summary>
    public class Camera
    {
        private readonly Sprite _target;
        private readonly Vector2 _offset;

        public Camera(Sprite target, Vector2 offset)
        {
            _target = target;
            _offset = offset;
        }

        public Vector2 Position
        {
            get { return _target.Position + _offset; }
        }
    }
}
