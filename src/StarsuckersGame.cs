/*
 * Sets up the game window and splits the screen into left and right halves for two players. It
 * wires scene changes between the splash and game scenes, and polls input each frame before the
 * scenes update. LoadContent creates the viewports and the scheduler and registers the components.
 * Update refreshes gamepad and controller states first, so scene-change conditions and scenes read
 * this frame's input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameDev.Utils;
using Starsuckers.Scenes;
using GameDev.Scenes;
using Starsuckers.Util;
using GameDev.Input;
using Microsoft.Xna.Framework.Input;
using Keyboard = Microsoft.Xna.Framework.Input.Keyboard;
using System.Collections.Generic;

namespace Starsuckers
{
    public class StarsuckersGame : GameDevGame
    {
        private Viewport _default;

        private Viewport _left;

        private Viewport _right;

        private SceneScheduler Scheduler { get; set; }

        public StarsuckersGame()
            : base()
        {
            // The game asks for a full-screen 1280×720 back buffer with multisampling.
            GameDevGame.Current.GraphicsDeviceManager.IsFullScreen = true;
            GameDevGame.Current.GraphicsDeviceManager.PreferredBackBufferWidth = 1280;
            GameDevGame.Current.GraphicsDeviceManager.PreferredBackBufferHeight = 720;

            GameDevGame.Current.GraphicsDeviceManager.PreferMultiSampling = true;
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            _default = base.GraphicsDevice.Viewport;
            _left = _default;
            _right = _default;

            // The width is halved first, then the right half is shifted by the new width. At 1280
            // wide, left is X 0 and width 640, and right is X 640 and width 640.
            _left.Width /= 2;         
            _right.Width /= 2;            
            _right.X += _left.Width;

            GameScene.Current.LeftViewport = _left;
            GameScene.Current.RightViewport = _right;
            GameScene.Current.DefaultViewport = _default;

            Scheduler = new SceneScheduler();
            // Splash to game happens once the splash accepts input and player one or two presses
            // any key.
            Scheduler.AddSceneChange(new SceneChange(SplashScene.Current, GameScene.Current,
                gameTime =>
                    SplashScene.Current.ReadyForInput &&
                    (Globals.Controller.CurrentState(PlayerIndex.One).AnykeyPressed() ||
                     Globals.Controller.CurrentState(PlayerIndex.Two).AnykeyPressed())));

            // Game back to splash happens once game over is ready for input and either player
            // presses any key.
            Scheduler.AddSceneChange(new SceneChange(GameScene.Current, SplashScene.Current,
                gameTime =>
                    GameScene.Current.ReadyForInputAfterGameover
                    &&
                    (Globals.Controller.CurrentState(PlayerIndex.One).AnykeyPressed() ||
                     Globals.Controller.CurrentState(PlayerIndex.Two).AnykeyPressed())));

            // Only the splash is visible at start; the game scene is revealed by the scheduler.
            GameScene.Current.Hide();
            GameoverScene.Current.Hide();

            this.Components.Add(Scheduler);
            this.Components.Add(SplashScene.Current);
            this.Components.Add(GameScene.Current);
        }

        protected override void UnloadContent()
        {
            this.Components.Remove(GameScene.Current);
            this.Components.Remove(SplashScene.Current);

            this.Components.Remove(this.Scheduler);
        }

        protected override void Update(GameTime gameTime)
        {
            // Input is polled before base.Update so components see fresh states during this
            // frame's update.
            GamepadExtended.Current(PlayerIndex.One).GetState(gameTime);
            GamepadExtended.Current(PlayerIndex.Two).GetState(gameTime);

            Globals.Controller.GetStates(PlayerIndex.One);
            Globals.Controller.GetStates(PlayerIndex.Two);

            base.Update(gameTime);
            KeyboardExtended.Current.GetState(gameTime);

            // Escape is read from the raw keyboard state, so holding it exits on any frame.
            if (Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Escape))        
                GameDevGame.Current.Exit();

            if (KeyboardExtended.Current.WasSingleClick(Keys.F11))            
                GameDevGame.Current.GraphicsDeviceManager.ToggleFullScreen();
        }
    }
}
