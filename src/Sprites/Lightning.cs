/*
 * Draws a flickering bolt of lightning between two positions and plays a looping sound for as long
 * as the bolt exists. The owner moves FirstPosition and SecondPosition. Update turns them into a
 * midpoint, an angle and a scale, and Draw uses these to stretch a glow texture and a bolt texture
 * across the gap. The textures, tint and flip are picked at random every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using GameDev.Sprites;
using GameDev.GraphicUtils;

namespace Starsuckers.Sprites
{
    public class Lightning : Sprite
    {
        /// <summary>
        /// Two alternative textures per layer; Draw picks one at random each frame to make the bolt
        /// flicker.
        /// </summary>
        private List<Texture2D> lightnings = new List<Texture2D>();

        private List<Texture2D> glows = new List<Texture2D>();

        private SoundEffect _sound;

        private SoundEffectInstance _instance;

        private Color[] _colors = new Color[]{Color.Blue, Color.Purple};

        private SpriteEffects[] _spriteEffects = new SpriteEffects[]{SpriteEffects.None, SpriteEffects.FlipVertically, SpriteEffects.FlipHorizontally, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically};

        /// <summary>
        /// Shared by every instance, so all bolts draw from one random sequence.
        /// </summary>
        private static Random _rnd = new Random();
        public SpriteBatch SpriteBatch{get;set;}

        public float Rotation{get;private set;}

        public Vector2 FirstPosition{get;set;}

        public Vector2 SecondPosition{get;set;}

        public float Scale{get;private set;}

        public Vector2 Position{get;private set;}

        public Lightning(Vector2 firstPosition, Vector2 secondPosition)
		{
            this.SpriteBatch = GameDev.Utils.GameDevGame.Current.SpriteBatch;
            this.glows.Add(base.Game.Content.Load<Texture2D>("Content/Graphics/Lightning/Glow_01"));
            this.glows.Add(base.Game.Content.Load<Texture2D>("Content/Graphics/Lightning/Glow_02"));
            this.lightnings.Add(base.Game.Content.Load<Texture2D>("Content/Graphics/Lightning/Lightning_01"));
            this.lightnings.Add(base.Game.Content.Load<Texture2D>("Content/Graphics/Lightning/Lightning_02"));
            // The sound instance starts looping as soon as the bolt is constructed.
            this._sound = base.Game.Content.Load<SoundEffect>("Electric");
            this.FirstPosition = firstPosition;
            this.SecondPosition = secondPosition;
            this._instance = this._sound.CreateInstance();
            this._instance.IsLooped = true;
            this._instance.Play();
        }

        /// <summary>
        /// No image state is supplied; Draw renders the bolt directly with SpriteBatch.
        /// </summary>
        protected override GameDev.GraphicUtils.ImageState ResetImageState()
        {
            return null;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // The scale is proportional to the distance: 208 units apart gives scale 1, and 416
            // apart gives 2.
            this.Scale = Vector2.Distance(this.FirstPosition, this.SecondPosition) / 208f;
            this.Position = (this.FirstPosition + this.SecondPosition) / 2f;
            // Atan2 takes dx first here, so the angle is negated and shifted by a quarter turn. If
            // the second point is directly to the right (dx=1, dy=0), atan2 gives π/2 and the
            // rotation is 0. If it is directly below (dx=0, dy=1), atan2 gives 0 and the rotation
            // is π/2.
            this.Rotation = -(float)Math.Atan2(this.SecondPosition.X - this.FirstPosition.X, this.SecondPosition.Y - this.FirstPosition.Y) + MathHelper.PiOver2;
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // One flip is chosen per frame and shared by both layers, so the glow and the bolt
            // stay mirrored the same way.
            SpriteEffects e = this._spriteEffects[Lightning._rnd.Next(this._spriteEffects.Length)];
            // Both layers rotate and scale about the point (128,128) of their texture and are
            // placed at the midpoint. The glow gets a random blue or purple tint.
            this.SpriteBatch.Draw(this.glows[Lightning._rnd.Next(this.glows.Count)], this.Position, null, this._colors[Lightning._rnd.Next(this._colors.Length)], this.Rotation, new Vector2(128f, 128f), this.Scale, e, 0f);
            this.SpriteBatch.Draw(this.lightnings[Lightning._rnd.Next(this.lightnings.Count)], this.Position, null, Color.White, this.Rotation, new Vector2(128f, 128f), this.Scale, e, 0f);
        }
    }
}
