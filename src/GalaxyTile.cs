/*
 * Represents one cell of the galaxy grid: a randomly placed, scaled, rotated and colored galaxy
 * sprite that knows its grid coordinates and its owning Galaxy. The constructor fixes all random
 * appearance values once. UpdateNeighbors must run only after the owning grid is fully filled,
 * since GetNeighbors reads the surrounding cells of Galaxy.Tiles. Draw animates rotation and a
 * pulsing glow, and dims the sprite while IsDead is set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameDev.Utils;

namespace Starsuckers
{
    public class GalaxyTile
    {
        private const int StandardSize = 400;
        private float _imageScale;
        private const float _colorTransparency = 0.8f;
        private const float _colorTransparencyDark = 0.8f;
        private Func<Camera> _camera;
        private float _rotationDelta;
        private float _glowRandomizer;

        private static Random _rnd = new Random();
        
        public static readonly Texture2D _texture = GameDevGame.Current.Content.Load<Texture2D>(@"Content\Graphics\Galaxies\galaxy_white");
        public static readonly Texture2D _textureCore = GameDevGame.Current.Content.Load<Texture2D>(@"Content\Graphics\Galaxies\galaxy_core");
        public static readonly Texture2D _textureGlow = GameDevGame.Current.Content.Load<Texture2D>(@"Content\Graphics\Galaxies\glow");

        public Galaxy Galaxy { get; set; }


        public int X { get; set; }

        public int Y { get; set; }

        public Vector2 Position { get; set; }

        public Vector2 GalaxyOffset { get; set; }

        public Vector2 GalaxyAbsolutePosition { get; set; }

        public Color ImageColor { get; set; }

        /// <summary>
        /// Dead tiles draw at 80 percent of their stored scale; the setter stores the undimmed
        /// value.
        /// </summary>
        public float ImageScale { get { return _imageScale * (IsDead ? 0.8f : 1f); } set { _imageScale = value; } }

        public float ImageRotation { get; set; }

        public GalaxyColor GalaxyColor { get; set; }

        Color Color { get; set; }

        /// <summary>
        /// Holds, per color, the nearest adjacent tile of that color or null; rebuilt by
        /// UpdateNeighbors.
        /// </summary>
        private Dictionary<GalaxyColor, GalaxyTile> ClosestNeighbor =new Dictionary<GalaxyColor,GalaxyTile>();

        public bool IsDead { get; set; }

        public GalaxyTile(Func<Camera> camera, int x, int y, int tileSize, Galaxy galaxy)
        {
            //Offset inde i et felt, burde være så tæt på det givne felt, men rykket lidt
            GalaxyOffset = new Vector2(_rnd.Next(tileSize), _rnd.Next(tileSize));

            //ryk ikke helt til kanterne
            GalaxyOffset = (GalaxyOffset * 0.8f) + (0.1f) * new Vector2(tileSize, tileSize);

            Galaxy = galaxy;

            X = x;
            Y = y;
            ImageRotation = (float)(_rnd.NextDouble() * Math.PI * 2);
            // A random factor of 0.75 to 1.25 times tileSize over StandardSize; with tileSize 200
            // the scale falls between 0.375 and 0.625.
            ImageScale = (1f + (float)(_rnd.NextDouble() * .5 - 0.25)) * tileSize / StandardSize;
            Position = new Vector2(x * tileSize, y * tileSize);
            // The offset lies within 0.1 to 0.9 of tileSize on each axis. With tileSize 100, Next
            // gives 0 to 99, which scales to 10 to 89.2, so the galaxy stays off its cell edges.
            GalaxyAbsolutePosition = Position + GalaxyOffset;

            _camera = camera;
            // _middle is static, so every tile rewrites the same shared origin; the value stays
            // the same because all tiles use the one shared texture.
            _middle = new Vector2(_texture.Width / 2f, _texture.Height / 2f);
            _rotationDelta = GameDevGame.RandomBetween(-0.0003f, 0.0003f);

            // The cast value goes to GetColor, which throws for Empty, so only the four colors 1
            // to 4 are usable here.
            GalaxyColor = (GalaxyColor)GameDevGame.RandomBetween(1, 4);
            Color = GetColor(GalaxyColor);

            _glowRandomizer = (float)(_rnd.NextDouble() * Math.PI);
        }

        private GalaxyTile GetClosestNeighbour(GalaxyColor colorWanted)
        {
            var neighbors = GetNeighbors();

            // Walks backwards so RemoveAt does not shift entries still to be checked.
            for (int i = neighbors.Count - 1; i >= 0; i--)
            {
                if (neighbors[i].GalaxyColor != colorWanted)
                    neighbors.RemoveAt(i);
            }

            if (neighbors.Count == 0)
                return null;

            // Starting at float.MaxValue lets the first neighbor win the first comparison; ties
            // keep the earlier neighbor.
            var galaxyMinDistance = neighbors[0];
            var minDistanceValue = float.MaxValue;

            foreach (var galaxyTile in neighbors)
            {
                var distance = Vector2.Distance(GalaxyAbsolutePosition, galaxyTile.GalaxyAbsolutePosition);

                if (distance < minDistanceValue)
                {
                    galaxyMinDistance = galaxyTile;
                    minDistanceValue = distance;
                }
            }

            return galaxyMinDistance;
        }

        public List<GalaxyTile> GetNeighbors()
        {
            var returnValue = new List<GalaxyTile>();

            for (int dirX = -1; dirX < 2; dirX++)
            {
                for (int dirY = -1; dirY < 2; dirY++)
                {
                    int x = X + dirX;
                    int y = Y + dirY;

                    // Skips cells off the grid and the tile itself, so a corner tile gets 3
                    // neighbors, an edge tile 5 and an inner tile 8.
                    if (x >= 0 && x < Galaxy.Tiles.GetLength(0)
                        && y >= 0 && y < Galaxy.Tiles.GetLength(1)
                        && !(dirX == 0 && dirY == 0))
                        returnValue.Add(Galaxy.Tiles[x, y]);
                }
            }

            return returnValue;
        }

        public void UpdateNeighbors()
        {
            ClosestNeighbor.Clear();

            // Iterates every enum value including Empty, so the dictionary gets one key per value.
            foreach (GalaxyColor galaxyValue in Enum.GetValues(typeof(GalaxyColor)))
            {
                ClosestNeighbor.Add(galaxyValue, GetClosestNeighbour(galaxyValue));
            }
        }

        public void Draw(GameTime gameTime)
        {
            // Because |sin| repeats every pi and time is doubled, the glow pulses every pi/2
            // seconds (about 1.57 s), ranging from 0.7 to 1.0. The random phase offsets tiles from
            // one another, and dead tiles drop to 0.28 to 0.4.
            float glow = (float)Math.Abs(Math.Sin(gameTime.TotalGameTime.TotalSeconds * 2d + _glowRandomizer)) * 0.3f + 0.7f;

            if (IsDead)
                glow *= 0.4f;

            var position = GalaxyAbsolutePosition - _camera().Position;

            // Rotation advances per Draw call, not per elapsed time, so spin speed follows frame
            // rate.
            ImageRotation += _rotationDelta;

            // A white base is drawn first, then the color-tinted copy over it at half strength for
            // dead tiles; core and glow layers are added only while alive.
            GameDevGame.Current.SpriteBatch.Draw(_texture,position, null, Color.White, ImageRotation, _middle, ImageScale, SpriteEffects.None, 1);
            GameDevGame.Current.SpriteBatch.Draw(_texture,position , null, Color * (IsDead ? 0.5f : 1f), ImageRotation, _middle, ImageScale, SpriteEffects.None, 1);

            if (!IsDead)
            {
                GameDevGame.Current.SpriteBatch.Draw(_textureCore, position, null, Color.White, ImageRotation, _middle, ImageScale, SpriteEffects.None, 1);
                GameDevGame.Current.SpriteBatch.Draw(_textureGlow, position, null, Color * glow, ImageRotation, _middle, ImageScale, SpriteEffects.None, 1);
            }
        }

        private static Vector2 _middle;
        public Vector2 Middle
        {
            get { return _middle; }
        }

        public Color GetColor(GalaxyColor color)
        {
            switch (color)
            {
                case GalaxyColor.Green:
                    return Color.Green * _colorTransparency;
                case GalaxyColor.Blue:
                    return Color.Blue * _colorTransparency;
                case GalaxyColor.Orange:
                    // Orange tiles are drawn in red. Every color is scaled by 0.8, which in XNA
                    // scales all channels including alpha.
                    return Color.Red * _colorTransparency;
                case GalaxyColor.Yellow:
                    return Color.Yellow * _colorTransparency;
                default:
                    throw new ArgumentException("GalaxyColor must have value");
            }
        }
    }
}
