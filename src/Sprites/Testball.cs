/*
 * A minimal sprite that only supplies its image, one test ball texture loaded through the content
 * manager, and leaves everything else to Sprite.
 */
using GameDev.GraphicUtils;
using GameDev.Sprites;
using GameDev.Utils;
using Microsoft.Xna.Framework.Graphics;
namespace Starsuckers.Sprites
{
    public class Testball : Sprite
    {

        protected override ImageState ResetImageState()
        {
            return new ImageState(new GameImage(Game.Content.Load<Texture2D>("Content\\Graphics\\Test\\Testball1")));
        }
    }
}
