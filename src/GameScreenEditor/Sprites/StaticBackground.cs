/*
 * Loads its texture once at construction through the game's content manager. Each Draw stretches
 * the texture into a rectangle whose corner is the world position minus any camera offset,
 * truncated to whole pixels.
 */
using System;
using GameDev.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameScreenEditor.Sprites
{
    /// <summary>
    /// An image stretched over a fixed rectangle of the world; with a camera it moves by the
    /// camera's position times Layer.
    /// </summary>
    public class StaticBackground : DrawableGameComponent
    {
        private readonly Texture2D _texture;
        private readonly Vector2 _position;
        private readonly int _width;
        private readonly int _height;
        private readonly Func<Camera> _camera;

        public float Layer { get; set; } = 1f;

        public StaticBackground(string asset, Vector2 position)
            : this(asset, position, 0, 0, null)
        {
            // This constructor has no camera and takes its size from the texture, so the image is
            // drawn at its own size. These lines overwrite the width and height that the chained
            // constructor set to zero.
            _width = _texture.Width;
            _height = _texture.Height;
        }

        public StaticBackground(string asset, Vector2 position, int width, int height, Func<Camera> camera)
            : base(GameDevGame.Current)
        {
            _texture = GameDevGame.Current.Content.Load<Texture2D>(asset);
            _position = position;
            _width = width;
            _height = height;
            _camera = camera;
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 position = _camera == null ? _position : _position - _camera().Position * Layer;
            GameDevGame.Current.SpriteBatch.Draw(_texture, new Rectangle((int)position.X, (int)position.Y, _width, _height), Color.White);
        }
    }
}
