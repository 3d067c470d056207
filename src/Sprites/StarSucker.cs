/*
 * Runs a player's ship that flies toward a chosen galaxy tile and captures it on arrival. Each
 * capture adds one unit of energy, up to six, and that energy also serves as ammunition and
 * health. Update moves the ship three units per call, leaves a trail of fading exhaust puffs while
 * it moves, and handles the capture. Draw renders the trail, a ring of ammo icons (one per unit of
 * energy), and then the ship itself. Shoot, CanShoot and Hit all spend the same CurrentEnergy
 * counter.
 */
using System;
using GameDev.GraphicUtils;
using GameDev.Input;
using GameDev.Sprites;
using GameDev.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Starsuckers.Util;
using Microsoft.Xna.Framework.Input;

namespace Starsuckers.Sprites
{
    public class StarSucker : Sprite
    {
        private const float Speed = 3f;

        private bool _leftSucker;

        private Queue<StarsuckerExhaust> _exhausts;

        private Vector2 _prevPosition;

        private Vector2 SpeedVector;

        private double _lastExhaustTotalMilliseconds;

        public GalaxyTile WantedGalaxyTile{get;set;}

        public GalaxyTile LastGalaxyVisited{get;set;}

        public Texture2D AmmoTexture { get; private set; }

        public SoundEffect SwooshSound { get; set; }

        public List<Vector2> AmmoPositions = new List<Vector2>();

        /// <summary>
        /// The cap on captured energy, and the number of slots in AmmoPositions.
        /// </summary>
        private int _maxAmmo = 6;


        public StarSucker(Func<Camera> camera, Vector2 position, bool left) : base(camera)
        {
            this.Position = position;
            this._prevPosition = position;
            this._leftSucker = left;
            this._exhausts = new Queue<StarsuckerExhaust>();

            this.CurrentEnergy = 0;

            // Starting at Double.MinValue lets the first shot pass CanShoot's 500 ms cooldown
            // immediately.
            this.LastShotMilliseconds = Double.MinValue;

            for (int i = 0; i < _maxAmmo; i++)
            {
                // Integer division gives 360/6 = 60, so the icons sit at 0°, 60°, … 300° on a
                // circle of radius 60 around the ship.
                float angle = MathHelper.ToRadians(360 / _maxAmmo * i);
                float y = (float)Math.Sin(angle);
                float x = (float)Math.Cos(angle);
                Vector2 ammoPosition = new Vector2(x, y);
                AmmoPositions.Add(ammoPosition * 60);
            }
        }

        public override void Load()
        {
            base.Load();
            base.Scale = 0.5f;

            if (_leftSucker)
            {
                base.TheColor = Color.Black;
            }
            else
            {
                base.TheColor = Color.White;
            }
        }

        public bool IsDead {get;set;}

        /// <summary>
        /// Energy can drop below zero, and the ship counts as dead only once it does: being hit
        /// with 0 energy gives -1 and IsDead becomes true.
        /// </summary>
        public void Hit()
        {
            Starsuckers.Audio.Sounds.PlayHit();
            this.CurrentEnergy--;
            IsDead = CurrentEnergy < 0;
        }

        public int CurrentEnergy{get;set;}

        public double LastShotMilliseconds {get;set;}

        /// <summary>
        /// Shooting needs at least one unit of energy and more than 500 ms since the last shot.
        /// </summary>
        public bool CanShoot(GameTime gameTime)
        {
            if (this.CurrentEnergy <= 0)
                return false;

            return LastShotMilliseconds + 500 < gameTime.TotalGameTime.TotalMilliseconds;
        }

        /// <summary>
        /// Does not check CanShoot itself; callers are expected to do that before calling.
        /// </summary>
        public void Shoot(GameTime gameTime)
        {
            LastShotMilliseconds = gameTime.TotalGameTime.TotalMilliseconds;
            this.CurrentEnergy--;
        }

        protected override ImageState ResetImageState()
        {
            this.AmmoTexture = Game.Content.Load<Texture2D>("Content\\Graphics\\Starsucker\\Ammo");
            this.SwooshSound = Game.Content.Load<SoundEffect>("Content\\Audio\\swoosh");
            return new ImageState(new GameImage(Game.Content.Load<Texture2D>("Content\\Graphics\\Starsucker\\Starsucker")));
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Exhaust is only spawned while the position changed since the last Update. It is
            // spawned at most every 300 ms, and only the newest 10 puffs are kept.
            if (_prevPosition != Position)
            {
                if (_lastExhaustTotalMilliseconds + 300 < gameTime.TotalGameTime.TotalMilliseconds)
                {
                    _lastExhaustTotalMilliseconds = gameTime.TotalGameTime.TotalMilliseconds;
                    _exhausts.Enqueue(new StarsuckerExhaust(Position));
                    if (_exhausts.Count > 10)
                    {
                        _exhausts.Dequeue();
                    }
                }
            }

            this._prevPosition = Position;

            foreach (var exhaust in _exhausts)
            {
                // Faded puffs stay in the queue until pushed out by new ones; they are just
                // skipped here.
                if (exhaust.RemoveMe)
                    continue;

                exhaust.Update(gameTime);
            }

            if (WantedGalaxyTile == null)
                return;

            // The step is a fixed three units toward the target.
            Vector2 lengthVector = WantedGalaxyTile.GalaxyAbsolutePosition - this.Position;
            SpeedVector = Vector2.Normalize(lengthVector) * Speed;

            // Squared lengths are compared, so no square root is needed. With the target 10 units
            // away the ship moves 3; with it 2 units away it snaps onto the target.
            if (lengthVector.LengthSquared() > SpeedVector.LengthSquared())
            {
                Position += SpeedVector;
            }
            else
            {
                Position = WantedGalaxyTile.GalaxyAbsolutePosition;
                if (!WantedGalaxyTile.IsDead)
                {
                    // A tile is captured only if it is still alive and the ship has room for more
                    // energy; otherwise the ship just parks on it.
                    if (CurrentEnergy < _maxAmmo)
                    {
                        WantedGalaxyTile.IsDead = true;
                        SwooshSound.Play();
                        CurrentEnergy++;
                    }
                }

                // Set on every arrival, whether or not a capture happened.
                LastGalaxyVisited = WantedGalaxyTile;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (var exhaust in _exhausts)
            {
                if (exhaust.RemoveMe)
                    continue;

                // The exhaust offset multiplies the camera position by Layer, while the ammo icons
                // below subtract it unscaled.
                GameDevGame.Current.SpriteBatch.Draw(base.ImageState, exhaust.Position - this._Camera().Position * base.Layer, null, base.TheColor * exhaust.Transparency, base.Rotation, base.Middle, exhaust.Scale, SpriteEffects.None, 1f);               

            }
           
            // Indexing AmmoPositions requires CurrentEnergy to be at most _maxAmmo; Update only
            // increments it while below that limit.
            for (int i = 0; i < CurrentEnergy; i++)
            {
                GameDevGame.Current.SpriteBatch.Draw(AmmoTexture, Position - this._Camera().Position + AmmoPositions[i], null, TheColor, base.Rotation, base.Middle, 0.3f, SpriteEffects.None, 1f);               
            }
            base.Draw(gameTime);
        }
    }
}
