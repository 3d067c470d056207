/*
 * The string and font are fixed at construction, while Position, Color and Transparency can change
 * between draws. Each Draw subtracts the full camera position, with no parallax factor.
 */
using System;
using FontStashSharp;
using GameDev.Utils;
using Microsoft.Xna.Framework;

namespace GameDev.Text
{
    /// <summary>
    /// A line of text drawn at Position, offset by the camera if it has one.
    /// </summary>
    public class SimpleText : DrawableGameComponent
    {
        private readonly Func<Camera> _camera;
        private readonly string _text;
        private readonly SpriteFontBase _font;

        public Vector2 Position { get; set; }

        public Color Color { get; set; }

        public float Transparency { get; set; } = 1f;

        public SimpleText(string text, SpriteFontBase font, Color color, Vector2 position)
            : this(null, text, font, color, position)
        {
        }

        public SimpleText(Func<Camera> camera, string text, SpriteFontBase font, Color color, Vector2 position)
            : base(GameDevGame.Current)
        {
            _camera = camera;
            _text = text;
            _font = font;
            Color = color;
            Position = position;
        }

        public override void Draw(GameTime gameTime)
        {
            // The camera function is called on every draw, so the text follows the camera's latest
            // position.
            Vector2 cameraPosition = _camera == null ? Vector2.Zero : _camera().Position;
            // Transparency 0.5 halves every channel of the colour, alpha included, and 0 makes the
            // text invisible.
            GameDevGame.Current.SpriteBatch.DrawString(_font, _text, Position - cameraPosition, Color * Transparency);
        }
    }
}
