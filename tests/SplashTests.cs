/*
 * Checks that the game runs full screen with a 1280 by 720 back buffer. It also checks that
 * returning to the splash shows its title and plays the DarkAmbient song on repeat.
 */
using GameDev.Utils;
using GameScreenEditor.Sprites;
using Microsoft.Xna.Framework.Media;
using Starsuckers.Scenes;
using Xunit;

namespace Starsuckers.Tests
{
    [Collection("Game")]
    public class SplashTests
    {
        private readonly GameFixture _game;

        public SplashTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void StartEntersTheSplashWithItsTitleAndTheGameTune()
        {
            _game.Do(() =>
            {
                Assert.True(_game.Game.GraphicsDeviceManager.IsFullScreen);
                Assert.Equal(1280, _game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, _game.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            });
            _game.BackToSplash();
            _game.Do(() =>
            {
                Assert.True(SplashScene.Current.Visible);
                Assert.NotNull(GameFixture.Private<StaticBackground>(SplashScene.Current, "Title"));
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.True(MediaPlayer.IsRepeating);
                // ContentManager caches loaded assets by name, so loading the song again gives the
                // same instance the player was given.
                Assert.Same(GameDevGame.Current.Content.Load<Song>("Content\\Audio\\Music\\DarkAmbient"), MediaPlayer.Queue.ActiveSong);
            });
        }
    }
}
