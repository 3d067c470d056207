/*
 * Plays four game sound effects. Each one is loaded through GameDevGame.Current's content manager
 * the first time it is requested, then kept in a static field for later calls. Every Play method
 * therefore needs the game's content manager to be ready by its first call.
 */
using Microsoft.Xna.Framework.Audio;
using GameDev.Utils;

namespace Starsuckers.Audio
{
    public static class Sounds
	{
        private static SoundEffect _electric;

        private static SoundEffect _powerlines;

        private static SoundEffect _shot;

        private static SoundEffect _hit;

        private static SoundEffect Electric
        {
            get
            {
                // Lazy load: the asset is read from content only while the cached field is still
                // null.
                if (Sounds._electric == null)
                {
                    Sounds._electric = GameDevGame.Current.Content.Load<SoundEffect>("Content\\Audio\\Sounds\\Electric");
                }
                return Sounds._electric;
            }
        }

        public static void PlayElectric()
        {
            // The arguments are volume, pitch and pan: full volume, normal pitch, centred.
            Sounds.Electric.Play(1f, 0f, 0f);
        }

        private static SoundEffect Powerlines
        {
            get
            {
                if (Sounds._powerlines == null)
                {
                    Sounds._powerlines = GameDevGame.Current.Content.Load<SoundEffect>("Content\\Audio\\Sounds\\powerlines");
                }
                return Sounds._powerlines;
            }
        }

        public static void PlayPowerlines()
        {
            Sounds.Powerlines.Play(1f, 0f, 0f);
        }

        private static SoundEffect Shot
        {
            get
            {
                if (Sounds._shot == null)
                {
                    Sounds._shot = GameDevGame.Current.Content.Load<SoundEffect>("Content\\Audio\\Sounds\\skud");
                }
                return Sounds._shot;
            }
        }

        public static void PlayShot()
        {
            // Half volume, and a pitch of 1f, which is one octave up on the -1 to 1 pitch scale.
            Sounds.Shot.Play(0.5f, 1f, 0f);
        }

        private static SoundEffect Hit
        {
            get
            {
                if (Sounds._hit == null)
                {
                    Sounds._hit = GameDevGame.Current.Content.Load<SoundEffect>("Content\\Audio\\Sounds\\explosionHit");
                }
                return Sounds._hit;
            }
        }

        public static void PlayHit()
        {
            // Half volume, normal pitch, centred.
            Sounds.Hit.Play(0.5f, 0f, 0f);
        }
    }
}
