using GameDev.Scenes;
using GameDev.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Starsuckers.Audio;
using Starsuckers.Util;
using GameDev.Text;
using GameScreenEditor.Sprites;

namespace Starsuckers.Scenes
{
    /// <summary>
    /// Displays the winner of the game.
    /// </summary>
    public class GameoverScene : Scene
    {
        /// <summary>
        /// Created on first access to Current; every later entry into the scene reuses this one
        /// instance.
        /// </summary>
        private static GameoverScene _current;

        private SimpleText _winnerText;
        private SimpleText _winnerTextBack;

        private SimpleText _helpText;

        private Vector2 _textPos;

        /// <summary>
        /// The singleton for the GameoverScene.
        /// </summary>
        public static GameoverScene Current
        {
            get 
            {
                if (_current == null)
                {
                    _current = new GameoverScene();
                }

                return _current;
            }
        }

        /// <summary>
        /// Creates the winner and help texts.
        /// </summary>
        public override void OnEnter(Scene previousScene)
        {
            // The help text is positioned relative to this point, at (150,300) + (50,100) =
            // (200,400).
            _textPos = new Vector2(150, 300);
            ReadyForInput = false;
     
            string message;
            if (Globals.WinnerIsLeft)
            {
                message = "Winner is the BIG BLACK sucker";
                _winnerText = new SimpleText(message, FontHolder.WinnerFont, Color.Black, _textPos);
                // The white copy sits 2 pixels right and down, at (152,302), so it shows as a drop
                // shadow behind the black text.
                _winnerTextBack = new SimpleText(message, FontHolder.WinnerFont, Color.White, _textPos + (2 * Vector2.One));
            }
            else
            {
                message = "Winner is the BIG WHITE sucker";
                _winnerText = new SimpleText(message, FontHolder.WinnerFont, Color.Black, _textPos);
                _winnerTextBack = new SimpleText(message, FontHolder.WinnerFont, Color.White, _textPos + (2 * Vector2.One));
            }

            // The texts are rebuilt on every entry, so the shown winner follows the current value
            // of Globals.WinnerIsLeft.
            message = "Press Red to Exit, Press Green to Start again";
            _helpText = new SimpleText(message, FontHolder.WinnerFont, Color.Red, _textPos + new Vector2(50,100));
            

            // These are added here and removed in OnExit, so repeated entries do not pile up old
            // texts.
            AddComponentNoUpdate(_winnerText);
            AddComponentNoUpdate(_winnerTextBack);
            AddComponentNoUpdate(_helpText);
        }

        /// <summary>
        /// Unloads the scene and any content associated with it.
        /// </summary>
        public override void OnExit()
        {
            RemoveComponentNoUpdate(_winnerText);
            RemoveComponentNoUpdate(_winnerTextBack);
            RemoveComponentNoUpdate(_helpText);
        }

        /// <summary>
        /// Draws the winner and help texts over a goldenrod background
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Goldenrod);
            
            GameDevGame.Current.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);


            // With Deferred sorting, sprites draw in call order, so the shadow must come before
            // the black text it sits behind.
            _winnerTextBack.Draw(gameTime);
            _winnerText.Draw(gameTime);
            _helpText.Draw(gameTime);

            GameDevGame.Current.SpriteBatch.End();
        }

        /// <summary>
        /// Determines if the player is ready for input on the game over screen - ie neither is pressing any buttons.
        /// </summary>
        public bool ReadyForInput { get; private set; }

        /// <summary>
        /// Allows the players to quit the game while on the game over screen.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            
            //determine if players are ready for input (ie they must let go of buttons)
            if (Globals.Controller.CurrentState(PlayerIndex.One) == BuzzStates.None
                && Globals.Controller.CurrentState(PlayerIndex.Two) == BuzzStates.None)
            {
                // One frame with both controllers Off is enough to set this; OnEnter clears it.
                ReadyForInput = true;
            }

            // Waiting for a full release first stops a button still held from the previous scene
            // from quitting at once.
            if (ReadyForInput)
            {
                if (Globals.Controller.CurrentState(PlayerIndex.One).IsButtonDown(BuzzStates.Orange)
                    && Globals.Controller.CurrentState(PlayerIndex.Two).IsButtonDown(BuzzStates.Orange))
                {
                    // Exit ends the game loop, so Run in Main returns and the game is disposed.
                    GameDevGame.Current.Exit();
                }
            }
        }
    }
}
