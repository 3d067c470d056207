/*
 * Draws a four-layer parallax starfield: two fixed background textures, then two layers of
 * randomly scattered star sprites, drawn in that order. Each random layer scatters its stars once,
 * when it is built, and on every draw shifts them by the camera position times the layer's factor.
 * A higher factor therefore moves the stars further as the camera moves. Stars takes the camera as
 * a function, so every draw reads the camera's current position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameScreenEditor.Sprites;
using GameDev.Utils;
using Starsuckers.Sprites;
using System.Linq;
namespace Starsuckers.Backgrounds
{
    public class Stars : DrawableGameComponent
    {
        private StaticBackground _wayBack;
        private StaticBackground _back;
        private RandomStarLayer _front;
        private RandomStarLayer _wayFront;

        public Stars(Func<Camera> camera) : base(GameDevGame.Current)
        {
            _wayBack = new StaticBackground("Content\\Graphics\\Backgrounds\\starbackground", new Vector2(-659.99994f, -939.99994f), 2599, 2599, camera);
            _wayBack.Layer = 0.05f;

            _back = new StaticBackground("Content\\Graphics\\Backgrounds\\starbackground_transparent", new Vector2(-659.99994f, -419.99997f), 2599, 1559, camera);
            _back.Layer = 0.1f;

            Vector2 origin = new Vector2(-1160f, -920f);

            // The nearer layer has fewer small stars (2000 against 3000), more big ones (400
            // against 100) and twice the parallax factor (0.4 against 0.2).
            _front = new RandomStarLayer(origin, 3000, 100, 3899, 2859, 0.2f, camera);
            _wayFront = new RandomStarLayer(origin, 2000, 400, 3899, 2859, 0.4f, camera);


        }
        public override void Draw(GameTime gameTime)
        {
            _wayBack.Draw(gameTime);
            _back.Draw(gameTime);

            _front.Draw(gameTime);
            _wayFront.Draw(gameTime);
        }
    }

    public class RandomStarLayer : DrawableGameComponent
    {
        /// <summary>
        /// Loaded in field initializers, so each layer instance loads both textures when it is
        /// created.
        /// </summary>
        private readonly Texture2D _smallStar = GameDevGame.Current.Content.Load<Texture2D>("Content\\Graphics\\Backgrounds\\star_4x4");
        private readonly Texture2D _bigStar = GameDevGame.Current.Content.Load<Texture2D>("Content\\Graphics\\Backgrounds\\star_8x8");

        private List<Vector2> _smallStars;
        private List<Vector2> _bigStars;
        private int _width;
        private int _height;
        private Vector2 _position;
        private Func<Camera> _camera;
        private float _layer;
        private Color _transpWhite;

        public RandomStarLayer(Vector2 position, int numberOfSmallStars, int numberOfBigStars, int width, int height, float layer, Func<Camera> camera) : base(GameDevGame.Current)
        {
            // The counts only set the lists' capacity; CreateStars fills them.
            _smallStars = new List<Vector2>(numberOfSmallStars);
            _bigStars = new List<Vector2>(numberOfBigStars);
            _width = width;
            _height = height;
            _position = position;
            _camera = camera;
            _layer = layer;
            // Opacity is twice the layer factor, capped at 1: factor 0.2 gives 40% white and
            // factor 0.4 gives 80%.
            _transpWhite = Color.White * Math.Min(1, layer * 2);

            CreateStars(_smallStars, numberOfSmallStars, width, height);
            CreateStars(_bigStars, numberOfBigStars, width, height);
        }



        /// <summary>
        /// Appends numberOfStars positions to the list it is given, offset from _position, so
        /// _position must be set before this is called, as the constructor does.
        /// </summary>
        private void CreateStars(List<Vector2> stars, int numberOfStars, int width, int height)
        {

            for (int n = 0; n < numberOfStars; n++)
            {
                // Each star gets a random position within the layer's width and height from its
                // origin.
                stars.Add(_position + new Vector2(GameDevGame.RandomBetween(0, width), GameDevGame.RandomBetween(0, height)));
            }
        }
        public override void Draw(GameTime gameTime)
        {
            foreach (Vector2 star in _smallStars)
            {
                // The stored position never changes; only the camera offset moves the star. With
                // the camera at (1000, 0) and factor 0.4, a star is drawn 400 pixels left of its
                // stored spot.
                GameDevGame.Current.SpriteBatch.Draw(_smallStar, star - _camera().Position * _layer, null, _transpWhite, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 1f);
            }

            foreach (Vector2 star in _bigStars)
            {
                GameDevGame.Current.SpriteBatch.Draw(_bigStar, star - _camera().Position * _layer, null, _transpWhite, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 1f);
            }

        }
    }
}
