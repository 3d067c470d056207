/*
 * Keeps a list of short-lived particles that AddParticles fills and Update ages, moves and prunes.
 * Draw renders each particle centred on its position, shifted by the camera and faded by its age.
 * Texture must be set before the first Draw, and the camera function is called once for each
 * particle drawn.
 */
using System;
using System.Collections.Generic;
using GameDev.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDev.Particles
{
    /// <summary>
    /// Each AddParticles bursts its count of particles outward from a point; they slow down, spin
    /// and fade out within a second.
    /// </summary>
    public class ExplosionParticleSystem : DrawableGameComponent
    {
        private class Particle
        {
            public Vector2 Position;
            public Vector2 Velocity;
            public float Rotation;
            public float Scale;
            public float Age;
            public float LifeTime;
        }

        private readonly int _particlesPerExplosion;
        private readonly Func<Camera> _camera;
        private readonly List<Particle> _particles = new List<Particle>();

        public Texture2D Texture { get; set; }

        public ExplosionParticleSystem(int particlesPerExplosion, Func<Camera> camera)
            : base(GameDevGame.Current)
        {
            _particlesPerExplosion = particlesPerExplosion;
            _camera = camera;
        }

        public void AddParticles(Vector2 point)
        {
            for (int i = 0; i < _particlesPerExplosion; i++)
            {
                float angle = GameDevGame.RandomBetween(0f, MathHelper.TwoPi);
                _particles.Add(new Particle
                {
                    Position = point,
                    Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * GameDevGame.RandomBetween(40f, 250f),
                    Rotation = angle,
                    Scale = GameDevGame.RandomBetween(0.3f, 1f),
                    LifeTime = GameDevGame.RandomBetween(0.5f, 1f),
                });
            }
        }

        public override void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            foreach (Particle particle in _particles)
            {
                particle.Age += seconds;
                particle.Position += particle.Velocity * seconds;
                // Damping applies per update, not per second. At 60 updates a second, after one
                // second 0.97^60 leaves about 0.16 of the starting speed.
                particle.Velocity *= 0.97f;
                particle.Rotation += seconds;
            }
            // Pruned after the loop, since removing items inside the foreach would break the
            // enumeration.
            _particles.RemoveAll(particle => particle.Age >= particle.LifeTime);
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (Particle particle in _particles)
            {
                // Fades linearly. For example, a particle 0.25 s into a 0.5 s life is drawn at
                // alpha 0.5.
                float alpha = 1f - particle.Age / particle.LifeTime;
                GameDevGame.Current.SpriteBatch.Draw(Texture, particle.Position - _camera().Position, null, Color.White * alpha, particle.Rotation,
                    new Vector2(Texture.Width / 2f, Texture.Height / 2f), particle.Scale, SpriteEffects.None, 1);
            }
        }
    }
}
