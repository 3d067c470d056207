using GameDev.Scenes;
using GameDev.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Starsuckers.Audio;
using Starsuckers.Util;
using GameScreenEditor.Sprites;

namespace Starsuckers.Scenes
{
    /// <summary>
    /// Displays the logo of the game.
    /// </summary>
    public class SplashScene : Scene
    {
        /// <summary>
        /// Created on first access to Current; every later entry into the scene reuses this one
        /// instance.
        /// </summary>
        private static SplashScene _current;

        /// <summary>
        /// The singleton for the SplashScene.
        /// </summary>
        public static SplashScene Current
        {
            get 
            {
                if (_current == null)
                {
                    _current = new SplashScene();
                }

                return _current;
            }
        }

        /// <summary>
        /// The logo of the game.
        /// </summary>
        private StaticBackground Title { get; set; }

        /// <summary>
        /// Starts the game tune and loads the logo content
        /// </summary>
        public override void OnEnter(Scene previousScene)
        {
            // Cleared on entry, so any button held when the scene starts must be released before
            // input counts.
            ReadyForInput = false;
            Music.StartGameTune();
            // A new background is created on every entry and drawn from the top-left corner of the
            // screen.
            Title = new StaticBackground(@"Content\Graphics\Title\starsuckers_splash2", Vector2.Zero);
            AddComponentNoUpdate(Title);
        }

        /// <summary>
        /// Unloads the scene and any content associated with it.
        /// </summary>
        public override void OnExit()
        {
            // Also cleared on exit, so a stale true never carries into the next entry.
            ReadyForInput = false;
            RemoveComponentNoUpdate(Title);
        }

        /// <summary>
        /// Draws the logo sprite over a black background
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            
            GameDevGame.Current.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);


            // Title is only created in OnEnter, so drawing assumes the scene has been entered.
            Title.Draw(gameTime);

            GameDevGame.Current.SpriteBatch.End();
        }

        /// <summary>
        /// Determines if the player is ready for input on the splash screen - ie neither is pressing any buttons.
        /// </summary>
        public bool ReadyForInput { get; private set; }

        /// <summary>
        /// Tracks whether both players have let go of their buttons.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            
            //determine if players are ready for input (ie they must let go of buttons)
            if (Globals.Controller.CurrentState(PlayerIndex.One) == BuzzStates.None
                && Globals.Controller.CurrentState(PlayerIndex.Two) == BuzzStates.None)
            {
                // Stays true until OnEnter or OnExit clears it again.
                ReadyForInput = true;
            }
        }
    }
}
