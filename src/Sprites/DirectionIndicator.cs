/*
 * Draws a pulsing red arrow that sits 150 units from the friend ship, points towards the enemy and
 * is hidden once the enemy is close. Update works out the offset and distance to the enemy, and
 * Draw reads them, so Update must run first. The distance starts at zero, so nothing is drawn
 * before the first Update.
 */
using GameDev.GraphicUtils;
using GameDev.Sprites;
using GameDev.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
namespace Starsuckers.Sprites
{
    public class DirectionIndicator : Sprite
    {
        private const float _distanceFromFriend = 150;
        private const float _safeFactor = 3;
        private StarSucker _friend;
        private StarSucker _enemy;

        private Vector2 _distanceVector;
        private float _distance;

        public DirectionIndicator(Func<Camera> camera, StarSucker friend, StarSucker enemy) : base(camera)
        {
            _friend = friend;
            _enemy = enemy;
        }


        public override void Load()
        {
            base.Load();
            TheColor = Color.Red * 0.7f;
            Scale = 1f;
        }

        protected override ImageState ResetImageState()
        {
            return new ImageState(new GameImage(Game.Content.Load<Texture2D>("Content\\Graphics\\Enemy\\direction")));
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.Update(gameTime);

            _distanceVector = _enemy.Position - _friend.Position;
            _distance = _distanceVector.Length();

            this.Position = _friend.Position + Vector2.Normalize(_distanceVector) * _distanceFromFriend;
            // Rotation follows the friend-to-enemy vector, so the arrow points at the enemy.
            this.Rotation = Misc.VectorToAngle(_distanceVector);

            // The scale oscillates between 0.895 and 0.905 at 50 radians per second, giving a
            // slight throb.
            this.Scale = 0.9f + 0.005f * (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 50);
        }


        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {

            // 150 × 3 = 450: the arrow is hidden while the enemy is less than 450 units from the
            // friend.
            if (_distance < _distanceFromFriend * _safeFactor)
            {
                return;
            }

            GameDevGame.Current.SpriteBatch.Draw(ImageState, Position - _Camera().Position * Layer, null, TheColor, Rotation, Middle, Scale, SpriteEffects.None, 1);
        }
    }
}
