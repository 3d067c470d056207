/*
 * Builds a width-by-height grid of galaxy tiles, draws them each frame, and answers nearest-tile
 * queries by color. The constructor creates every tile first and only then has each tile compute
 * its neighbors. It also files each tile in a per-color list, so GetWantedGalaxyTile scans only
 * tiles of the requested color instead of the whole grid.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameDev.Utils;
using Starsuckers.Sprites;

namespace Starsuckers
{
    public class Galaxy : DrawableGameComponent
    {
        public GalaxyTile[,] Tiles { get; set; }

        private static Random _rnd = new Random();

        /// <summary>
        /// Maps each of the four non-Empty colors to the tiles carrying it; filled once in the
        /// constructor and read by GetWantedGalaxyTile.
        /// </summary>
        Dictionary<GalaxyColor, List<GalaxyTile>> _tilesPerColor = new Dictionary<GalaxyColor, List<GalaxyTile>>();

        public Galaxy(Func<Camera> camera, int width, int height, int tileSize)
            : base(GameDevGame.Current)
        {
            Tiles = new GalaxyTile[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Tiles[x,y] = new GalaxyTile(camera,x, y, tileSize, this);
                }
            }

            _tilesPerColor = new Dictionary<GalaxyColor, List<GalaxyTile>>();
            _tilesPerColor.Add(GalaxyColor.Yellow, new List<GalaxyTile>());
            _tilesPerColor.Add(GalaxyColor.Blue, new List<GalaxyTile>());
            _tilesPerColor.Add(GalaxyColor.Green, new List<GalaxyTile>());
            _tilesPerColor.Add(GalaxyColor.Orange, new List<GalaxyTile>());
            
            // This runs only after the grid is full, because UpdateNeighbors reads adjacent cells
            // of Tiles and would meet unfilled null entries during the creation loop.
            foreach (var galaxyTile in Tiles)
            {
                galaxyTile.UpdateNeighbors();
                _tilesPerColor[galaxyTile.GalaxyColor].Add(galaxyTile);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (var galaxyTile in Tiles)
            {
                galaxyTile.Draw(gameTime);
            }
        }

        public GalaxyTile GetWantedGalaxyTile(StarSucker sucker, GalaxyColor wantedColor)
        {
            // Empty has no list in _tilesPerColor, so it is answered with null before the lookup.
            if (wantedColor == GalaxyColor.Empty)
                return null;

            float minDistance = float.MaxValue;
            List<GalaxyTile> checkTiles = _tilesPerColor[wantedColor];
            GalaxyTile wantedTile = null;

            foreach (var galaxyTile in checkTiles)
            {
                // Squared distance keeps the ordering of true distance without a square root. The
                // tile the sucker last visited is skipped, so null comes back when the color has
                // no other tile.
                var newDistance = (sucker.Position - galaxyTile.GalaxyAbsolutePosition).LengthSquared();
                if (newDistance < minDistance && galaxyTile != sucker.LastGalaxyVisited)
                {
                    minDistance = newDistance;
                    wantedTile = galaxyTile;
                }
            }

            return wantedTile;
        }


    }
}
