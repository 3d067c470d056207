/*
 * A projectile that flies in a straight line toward a target point and checks on each step whether
 * it has come within reach of one specific StarSucker. On reaching it, the shot hits it and
 * triggers the supplied explosion callback. After a hit, or once it exceeds its range, it neither
 * moves nor draws.
 */
using System;
using Microsoft.Xna.Framework;
using GameDev.Sprites;
using GameDev.GraphicUtils;
using Microsoft.Xna.Framework.Graphics;
using GameDev.Utils;

namespace Starsuckers.Sprites
{
    public class Shot : Sprite
    {
        public Vector2 SpeedVector { get; set; }
        public const float Speed = 4;

        private float _distanceFlown;
        const float MaxFlyDistance = 5000;

        StarSucker _suckerToKill;

        Action<StarSucker> PutExplosion;

        bool _hasHit;

        public Shot(Func<Camera> camera, Vector2 position, Vector2 wantedPosition, StarSucker suckerToKill, Color color, Action<StarSucker> putExplosion)
            :base(camera)
        {
            PutExplosion = putExplosion;

            Position = position;
            // The direction is normalised then scaled, so each update moves exactly Speed (4)
            // units however far away the target point is.
            SpeedVector = Vector2.Normalize(wantedPosition - position) * Speed;
            _distanceFlown = 0;
            
            _suckerToKill = suckerToKill;

            Load();

            TheColor = color;
        }

        protected override ImageState ResetImageState()
        {
            return new ImageState(new GameImage(Game.Content.Load<Texture2D>(@"Content\Graphics\Starsucker\Ammo")));
        }

        public bool IsFinished
        {
            get
            {
                // The check is strictly greater: after 1250 updates the distance is 5000 and the
                // shot is still flying, so it moves a 1251st time before stopping.
                return _distanceFlown > MaxFlyDistance;
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (!_hasHit && !IsFinished)
            {
                base.Update(gameTime);

                _distanceFlown += Speed;
                Position += SpeedVector;

                CollisionTest();
            }
        }

        private void CollisionTest()
        {
            // 3600 is 60 squared, so the hit radius is 60 units; only the assigned target is
            // tested.
            if ((_suckerToKill.Position - Position).LengthSquared() < 3600)
            {
                _suckerToKill.Hit();

                // Setting _hasHit stops further Update and Draw work, so Hit and the explosion
                // fire once.
                _hasHit = true;

                PutExplosion(_suckerToKill);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (!_hasHit && !IsFinished)
            GameDevGame.Current.SpriteBatch.Draw(ImageState, Position - _Camera().Position, null, TheColor, Rotation, Middle, .3f, SpriteEffects.None, 1);
        }
    }
}
