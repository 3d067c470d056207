/*
 * Plays one of two looping background songs through the static MediaPlayer, loading each song from
 * the content manager only on first use. Each start method saves MediaPlayer's repeat setting into
 * the shared IsRepeating field, then forces repeat on, unmutes, plays its song and sets its
 * volume. StopAllTunes stops whichever tunes are flagged as playing and puts back the saved repeat
 * setting. Each tune keeps its own playing flag, and every start, stop or pause does nothing
 * unless the game currently has control of the media player.
 */
using Microsoft.Xna.Framework.Media;
using GameDev.Utils;

namespace Starsuckers.Audio
{
    public static class Music
    {
        #region Game music
        private static Song m_GameTune;
        private static Song GameTune
        {
            get
            {
                if (m_GameTune == null)
                {
                    m_GameTune = GameDevGame.Current.Content.Load<Song>("Content\\Audio\\Music\\DarkAmbient");
                }
                return m_GameTune;
            }
        }

        private static bool IsGameTunePlaying { get; set; }
        private static bool IsRepeating { get; set; }

        private const float GameTuneVolume = 1f;
        public static void StopGameTune()
        {
            if (IsGameTunePlaying && MediaPlayer.GameHasControl)
            {
                MediaPlayer.Stop();
                IsGameTunePlaying = false;
            }
        }

        public static void StartGameTune()
        {
            if (!IsGameTunePlaying && MediaPlayer.GameHasControl)
            {
                // Saved so StopAllTunes can restore it; a later start of either tune overwrites
                // this value with whatever the setting is at that moment.
                IsRepeating = MediaPlayer.IsRepeating;
                MediaPlayer.IsRepeating = true;
                MediaPlayer.IsMuted = false;
                MediaPlayer.Play(GameTune);
                // Volume is set after Play, so the game tune runs at full volume while the menu
                // tune uses 0.7.
                MediaPlayer.Volume = GameTuneVolume;
                IsGameTunePlaying = true;
            }
        }
        #endregion
        #region menu music
        private static Song m_MenuTune;
        private static Song MenuTune
        {
            get
            {
                if (m_MenuTune == null)
                {
                    m_MenuTune = GameDevGame.Current.Content.Load<Song>("Content\\Audio\\Music\\RelaxationMusic");
                }
                return m_MenuTune;
            }
        }

        private static bool IsMenuTunePlaying { get; set; }

        private const float MenuTuneVolume = 0.7f;

        public static void StopMenuTune()
        {
            if (IsMenuTunePlaying && MediaPlayer.GameHasControl)
            {
                MediaPlayer.Stop();
                IsMenuTunePlaying = false;
            }
        }

        /// <summary>
        /// Clearing the flag here means a later StartMenuTune calls Play again, which restarts the
        /// song rather than resuming it.
        /// </summary>
        public static void PauseMenuTune()
        {
            if (IsMenuTunePlaying && MediaPlayer.GameHasControl)
            {
                MediaPlayer.Pause();
                IsMenuTunePlaying = false;
            }
        }

        public static void StartMenuTune()
        {
            if (!IsMenuTunePlaying && MediaPlayer.GameHasControl)
            {
                IsRepeating = MediaPlayer.IsRepeating;
                MediaPlayer.IsRepeating = true;
                MediaPlayer.IsMuted = false;
                MediaPlayer.Play(MenuTune);
                MediaPlayer.Volume = MenuTuneVolume;
                IsMenuTunePlaying = true;
            }
        }
        #endregion

        /// <summary>
        /// The stop calls only act on tunes whose flag is set, but the repeat setting is restored
        /// in every case.
        /// </summary>
        public static void StopAllTunes()
        {
            StopGameTune();
            StopMenuTune();
            MediaPlayer.IsRepeating = IsRepeating;
        }
    }
}
