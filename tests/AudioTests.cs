/*
 * Checks the Music and Sounds helpers against the player state they leave behind, running every
 * test body on the game's thread through the shared fixture. Music tests go through WithMusic,
 * which stops all tunes before each body and afterwards, even on failure, stops them again and
 * restarts the game tune. The sound test compares the framework's pool of playing instances before
 * and after each play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDev.Utils;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Starsuckers.Audio;
using Xunit;

namespace Starsuckers.Tests
{
    /// <summary>
    /// Music and Sounds on the real MediaPlayer and SoundEffect. Each music test leaves the game
    /// tune playing, as the splash does.
    /// </summary>
    [Collection("Game")]
    public class AudioTests
    {
        private readonly GameFixture _game;

        public AudioTests(GameFixture game)
        {
            _game = game;
        }

        private static Song Tune(string name)
        {
            // The content manager caches by name, so repeated calls return the same Song object,
            // which the Assert.Same checks rely on.
            return GameDevGame.Current.Content.Load<Song>("Content\\Audio\\Music\\" + name);
        }

        private void WithMusic(Action test)
        {
            _game.Do(() =>
            {
                try
                {
                    Music.StopAllTunes();
                    test();
                }
                finally
                {
                    Music.StopAllTunes();
                    Music.StartGameTune();
                }
            });
        }

        [Fact]
        public void ATuneStartedTwicePlaysOnce()
        {
            WithMusic(() =>
            {
                Music.StartGameTune();
                MediaPlayer.Volume = 0.3f;
                // The volume set between the two starts survives the second start, showing that it
                // neither restarts nor reconfigures a tune already playing.
                Music.StartGameTune();
                Assert.Equal(0.3f, MediaPlayer.Volume);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Same(Tune("DarkAmbient"), MediaPlayer.Queue.ActiveSong);
            });
        }

        [Fact]
        public void StopActsOnlyOnTheTuneItStarted()
        {
            WithMusic(() =>
            {
                Music.StartGameTune();
                // Stopping or pausing the menu tune while the game tune plays must leave the
                // player untouched. The later checks show the same for stopping the game tune
                // while the menu tune is paused.
                Music.StopMenuTune();
                Music.PauseMenuTune();
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Music.StopGameTune();
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);

                Music.StartMenuTune();
                Assert.Same(Tune("RelaxationMusic"), MediaPlayer.Queue.ActiveSong);
                Assert.Equal(0.7f, MediaPlayer.Volume);
                Music.PauseMenuTune();
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                Music.StopGameTune();
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
            });
        }

        [Fact]
        public void StopAllTunesRestoresTheRepeatSettingOfTheLastStart()
        {
            WithMusic(() =>
            {
                // Set to false first so the assertions can tell the repeat setting StartMenuTune
                // applies apart from the one it found, which StopAllTunes puts back.
                MediaPlayer.IsRepeating = false;
                Music.StartMenuTune();
                Assert.True(MediaPlayer.IsRepeating);
                Music.StopAllTunes();
                Assert.False(MediaPlayer.IsRepeating);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            });
        }

        [Fact]
        public void EachSoundIsLoadedOnceAndPlayedAtItsVolumeAndPitch()
        {
            var sounds = new (Action play, string field, string asset, float volume, float pitch)[]
            {
                (Sounds.PlayElectric, "_electric", "Electric", 1f, 0f),
                (Sounds.PlayPowerlines, "_powerlines", "powerlines", 1f, 0f),
                (Sounds.PlayShot, "_shot", "skud", 0.5f, 1f),
                (Sounds.PlayHit, "_hit", "explosionHit", 0.5f, 0f),
            };
            // A private list inside the framework, read by reflection. Comparing it before and
            // after the two plays isolates the instances those plays started.
            var playing = GameFixture.Private<List<SoundEffectInstance>>(typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool"), "_playingInstances");
            foreach (var sound in sounds)
            {
                _game.Do(() =>
                {
                    var before = playing.ToList();
                    sound.play();
                    sound.play();
                    SoundEffect effect = GameDevGame.Current.Content.Load<SoundEffect>("Content\\Audio\\Sounds\\" + sound.asset);
                    // The field in Sounds must hold the very effect the content manager cached,
                    // which shows the asset is loaded only once.
                    Assert.Same(effect, GameFixture.Private<SoundEffect>(typeof(Sounds), sound.field));
                    var started = playing.Except(before).ToList();
                    Assert.Equal(2, started.Count);
                    Assert.All(started, instance =>
                    {
                        Assert.Same(effect, GameFixture.Private<SoundEffect>(instance, "_effect"));
                        Assert.Equal(sound.volume, instance.Volume);
                        Assert.Equal(sound.pitch, instance.Pitch);
                    });
                });
            }
        }
    }
}
