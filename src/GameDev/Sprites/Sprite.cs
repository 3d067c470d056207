/*
 * Subclasses supply the image through ResetImageState. Load installs it and derives Middle, the
 * texture centre used as the origin for rotation and scaling, so Load must run before the first
 * Draw.
 */
using System;
using GameDev.GraphicUtils;
using GameDev.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDev.Sprites
{
    /// <summary>
    /// An image drawn centred on Position, offset by the camera (if any) times Layer.
    /// </summary>
    public abstract class Sprite : DrawableGameComponent
    {
        protected Func<Camera> _Camera;

        public ImageState ImageState { get; set; }

        public Vector2 Position { get; set; }

        public float Rotation { get; set; }

        public float Scale { get; set; } = 1f;

        public Color TheColor { get; set; } = Color.White;

        public Vector2 Middle { get; set; }

        /// <summary>
        /// Parallax factor: how much of the camera's movement the sprite follows.
        /// </summary>
        public float Layer { get; set; } = 1f;

        protected Sprite()
            : base(GameDevGame.Current)
        {
        }

        protected Sprite(Func<Camera> camera)
            : this()
        {
            _Camera = camera;
        }

        public virtual void Load()
        {
            ImageState = ResetImageState();
            // The implicit conversion unwraps the image's texture. For example, a 64 by 32 texture
            // gives Middle (32, 16).
            Texture2D texture = ImageState;
            Middle = new Vector2(texture.Width / 2f, texture.Height / 2f);
        }

        protected abstract ImageState ResetImageState();

        public override void Draw(GameTime gameTime)
        {
            // Without a camera, Position is used directly as the screen position.
            Vector2 cameraPosition = _Camera == null ? Vector2.Zero : _Camera().Position;
            // With the camera at (100, 0) and Layer 0.5, the sprite shifts by (-50, 0). Layer 0
            // pins it to the screen.
            GameDevGame.Current.SpriteBatch.Draw(ImageState, Position - cameraPosition * Layer, null, TheColor, Rotation, Middle, Scale, SpriteEffects.None, 1);
        }
    }
}
