/*
 * Runs a two-player split-screen match. Load builds both ships, their direction indicators and
 * follow cameras, the background layers, the galaxy and the explosion particle systems, and
 * registers most of them through AddComponentNoUpdate. Update and Draw here then call each one
 * directly. Each Update moves ships from the thumbsticks, turns each controller's buzz state into
 * a wanted galaxy colour, prunes and fires shots, and advances particles. Draw renders the whole
 * world once per viewport, flipping _showLeft so that GetCamera, which every drawable received at
 * construction, returns that player's camera.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Starsuckers.Audio;
using Starsuckers.Backgrounds;
using Starsuckers.Sprites;
using Starsuckers.Util;
using GameDev.Input;
using GameDev.Scenes;
using GameDev.Text;
using GameDev.Particles;
using GameDev.Utils;

namespace Starsuckers.Scenes
{
    public class GameScene : Scene
    {
        private static GameScene _current;

        /// <summary>
        /// Created on first read and then reused; Load resets the per-match state, so the same
        /// instance can host repeated matches.
        /// </summary>
        public static GameScene Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new GameScene();
                }
                return _current;
            }
        }

        Galaxy Galaxy { get; set; }
        private Stars Stars { get; set; }

        private StarSucker StarSuckerLeft { get; set; }
        private StarSucker StarSuckerRight { get; set; }

        private DirectionIndicator DirectionIndicatorLeft { get; set; }
        private DirectionIndicator DirectionIndicatorRight { get; set; }

        private Camera CameraLeft { get; set; }
        private Camera CameraRight { get; set; }

        RandomStarLayer TopStarLayer { get; set; }

        /// <summary>
        /// Keys are the two ships: the right ship uses white particles and the left ship black.
        /// Shoot adds muzzle particles at the shooter, and AddExplosion adds hit particles at the
        /// ship that was struck.
        /// </summary>
        Dictionary<StarSucker, ExplosionParticleSystem> _explosions = new Dictionary<StarSucker, ExplosionParticleSystem>();

        public override void Load()
        {
            // MinValue is a sentinel meaning no game-over time has been recorded yet; Update
            // stores the time of the first game-over frame.
            _gameOverMilliSeconds = double.MinValue;
            ReadyForInputAfterGameover = false;
            _finalExplosionStarted = false;
            _shots.Clear();
            _explosions.Clear();

            Stars = new Stars(GetCamera);
            var offset = new Vector2(-1360, -1040);
            TopStarLayer = new RandomStarLayer(offset, 500, 700, 4500, 3300, 1.5f, GetCamera);

            Galaxy = new Galaxy(GetCamera, 10, 6, 200);

            StarSuckerLeft = new StarSucker(GetCamera, new Vector2(35, 600), true);
            StarSuckerLeft.Load();
            StarSuckerRight = new StarSucker(GetCamera, new Vector2(1965, 600), false);
            StarSuckerRight.Load();

            // Each indicator gets its own ship first and the opponent second.
            DirectionIndicatorLeft = new DirectionIndicator(GetCamera, StarSuckerLeft, StarSuckerRight);
            DirectionIndicatorLeft.Load();
            DirectionIndicatorRight = new DirectionIndicator(GetCamera, StarSuckerRight, StarSuckerLeft);
            DirectionIndicatorRight.Load();

            // Both cameras follow their own ship with the same offset.
            CameraLeft = new Camera(StarSuckerLeft,new Vector2(-300,-360));
            CameraRight = new Camera(StarSuckerRight,new Vector2(-300,-360));

            _winnerText = new SimpleText(GetCamera, "Winner", FontHolder.WinnerFont, Color.White, Vector2.Zero);
            _loserText = new SimpleText(GetCamera, "Loser", FontHolder.WinnerFont, Color.White, Vector2.Zero);

            AddComponentNoUpdate(Stars);
            AddComponentNoUpdate(Galaxy);
            AddComponentNoUpdate(StarSuckerLeft);
            AddComponentNoUpdate(StarSuckerRight);
            AddComponentNoUpdate(DirectionIndicatorLeft);
            AddComponentNoUpdate(DirectionIndicatorRight);
            AddComponentNoUpdate(_winnerText);
            AddComponentNoUpdate(_loserText);

            whiteExplosions = new ExplosionParticleSystem(100, GetCamera);
            blackExplosions = new ExplosionParticleSystem(100, GetCamera);

            blackExplosions.Texture = GameDevGame.Current.Content.Load<Texture2D>(@"Content/Graphics/explosion_black");
            whiteExplosions.Texture = GameDevGame.Current.Content.Load<Texture2D>(@"Content/Graphics/explosion_white");
            _gameoverexplosion = new ExplosionParticleSystem(100, GetCamera);

            _explosions.Add(StarSuckerRight, whiteExplosions);
            _explosions.Add(StarSuckerLeft, blackExplosions);

            whiteExplosions.Initialize();
            blackExplosions.Initialize();
            _gameoverexplosion.Initialize();

            AddComponentNoUpdate(whiteExplosions);
            AddComponentNoUpdate(blackExplosions);
        }

        /// <summary>
        /// Removes what Load registered and restores the full-screen viewport, because Draw leaves
        /// the right viewport active. TopStarLayer and _gameoverexplosion were not added in Load,
        /// so they are not removed.
        /// </summary>
        public override void OnExit()
        {
            ReadyForInputAfterGameover = false;
            RemoveComponentNoUpdate(DirectionIndicatorLeft);
            RemoveComponentNoUpdate(DirectionIndicatorRight);
            RemoveComponentNoUpdate(Stars);
            RemoveComponentNoUpdate(Galaxy);
            RemoveComponentNoUpdate(StarSuckerLeft);
            RemoveComponentNoUpdate(StarSuckerRight);
            GraphicsDevice.Viewport = DefaultViewport;
            RemoveComponentNoUpdate(whiteExplosions);
            RemoveComponentNoUpdate(blackExplosions);
            RemoveComponentNoUpdate(_winnerText);
            RemoveComponentNoUpdate(_loserText);
        }

        /// <summary>
        /// _showLeft must be set before each pass because GetCamera reads it while drawing. It is
        /// left false afterwards, so a GetCamera call outside Draw returns the right camera.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            _showLeft = true;
            Draw(gameTime, LeftViewport);
            _showLeft = false;
            Draw(gameTime, RightViewport);
        }

        /// <summary>
        /// Painter's order within one batch per viewport: background stars, galaxy, shots, both
        /// ships, only this player's indicator, the top star layer over the ships, explosions, and
        /// finally the end texts.
        /// </summary>
        private void Draw(GameTime gameTime, Viewport viewport)
        {
            GameDevGame.Current.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            GraphicsDevice.Viewport = viewport;
            Stars.Draw(gameTime);
            Galaxy.Draw(gameTime);

            DrawShots(gameTime);

            StarSuckerLeft.Draw(gameTime);
            StarSuckerRight.Draw(gameTime);

            if (_showLeft)
            {
                DirectionIndicatorLeft.Draw(gameTime);
            }
            else
            {
                DirectionIndicatorRight.Draw(gameTime);
            }

            TopStarLayer.Draw(gameTime);

            foreach (ExplosionParticleSystem explosionParticleSystem in _explosions.Values)
            {
                explosionParticleSystem.Draw(gameTime);
            }

            _gameoverexplosion.Draw(gameTime);

            // IsGameOver also positions and colours the texts the first time it sees a dead ship.
            if (IsGameOver)
            {
                _winnerText.Draw(gameTime);
                _loserText.Draw(gameTime);
            }

            GameDevGame.Current.SpriteBatch.End();
        }

        public override void Update(GameTime gameTime)
        {
            // only update positions and stuff when we are not in gameover state
            if (!IsGameOver)
            {
                // Stick Y is negated because screen Y grows downward. For example, a stick held
                // fully up, (0,1), moves the ship by (0,-1) this update. Movement stops once the
                // game is over.
                StarSuckerLeft.Position += GamepadExtended.Current(PlayerIndex.One).CurrentState.ThumbSticks.Left * new Vector2(1, -1);
                StarSuckerRight.Position += GamepadExtended.Current(PlayerIndex.Two).CurrentState.ThumbSticks.Left * new Vector2(1, -1);
            }
            Stars.Update(gameTime);
            Galaxy.Update(gameTime);
            StarSuckerLeft.Update(gameTime);
            StarSuckerRight.Update(gameTime);
            DirectionIndicatorLeft.Update(gameTime);
            DirectionIndicatorRight.Update(gameTime);

            // After game over both colours are Empty, so neither ship requests a meaningful tile.
            var wantedGalaxyColorLeft = WantedGalaxyColor(PlayerIndex.One);
            var wantedGalaxyColorRight = WantedGalaxyColor(PlayerIndex.Two);

            SetWantedGalaxyTile(wantedGalaxyColorLeft, StarSuckerLeft);
            SetWantedGalaxyTile(wantedGalaxyColorRight, StarSuckerRight);

            // Shots that finished last frame are removed before new ones are added. A shot that
            // finishes during UpdateShots stays in the list, and Draw still calls it, until the
            // next Update.
            CleanShots(_shots);
            Shoot(gameTime, StarSuckerLeft, StarSuckerRight, PlayerIndex.One);
            Shoot(gameTime, StarSuckerRight, StarSuckerLeft, PlayerIndex.Two);
            UpdateShots(gameTime);

            foreach (ExplosionParticleSystem explosionParticleSystem in _explosions.Values)
            {
                explosionParticleSystem.Update(gameTime);
            }

            _gameoverexplosion.Update(gameTime);

            if (IsGameOver)
            {
                // Only the first game-over frame is recorded, so the two-second delay counts from
                // that moment.
                if (_gameOverMilliSeconds == double.MinValue)
                {
                    _gameOverMilliSeconds = gameTime.TotalGameTime.TotalMilliseconds;
                }

                // set a delay of two seconds before allowing input again
                if (_gameOverMilliSeconds + 2000 < gameTime.TotalGameTime.TotalMilliseconds &&
                    Globals.Controller.CurrentState(PlayerIndex.One) == BuzzStates.None &&
                    Globals.Controller.CurrentState(PlayerIndex.Two) == BuzzStates.None)
                {
                    // Set only when more than 2000 ms have passed since game over and neither
                    // controller reports any pressed state, so a button still held from the match
                    // does not carry into the next screen.
                    ReadyForInputAfterGameover = true;
                }

                // Every update while the game is over, the texts drift up and left and lose 0.005
                // transparency. For example, a value of 1.0 reaches 0 after 200 updates.
                _winnerText.Position -= new Vector2(.1f, .3f);
                _loserText.Position -= new Vector2(.1f, .3f);

                _winnerText.Transparency -= 0.005f;
                _loserText.Transparency -= 0.005f;
            }

        }

        private void UpdateShots(GameTime gameTime)
        {
            foreach (Shot shot in _shots)
            {
                shot.Update(gameTime);
            }
        }

        private void DrawShots(GameTime gameTime)
        {
            foreach (Shot shot in _shots)
            {
                shot.Draw(gameTime);
            }
        }

        /// <summary>
        /// Galaxy picks the tile from the ship and the requested colour, and the result is stored
        /// on the ship.
        /// </summary>
        private void SetWantedGalaxyTile(GalaxyColor wanted, StarSucker sucker)
        {
            sucker.WantedGalaxyTile = Galaxy.GetWantedGalaxyTile(sucker, wanted);
        }

        private GalaxyColor WantedGalaxyColor(PlayerIndex index)
        {
            // if the game is over, don't allow meaningful values for the galaxy color
            if (IsGameOver)
            {
                return GalaxyColor.Empty;
            }

            // Reads the live controller state every frame, so the wanted colour follows whatever
            // is currently held.
            return Common.BuzzStateToGalaxyColor(Globals.Controller.CurrentState(index));
        }

        private Camera GetCamera()
        {
            if( _showLeft )
            {
                return CameraLeft;
            }
            else
            {
                return CameraRight;
            }
        }

        private Camera GetCameraRight()
        {
            return CameraRight;
        }

        /// <summary>
        /// Passed to each Shot as its hit callback; the struck ship's own system is used, so a hit
        /// on the right ship shows white particles.
        /// </summary>
        private void AddExplosion(StarSucker suckerHit)
        {
            _explosions[suckerHit].AddParticles(suckerHit.Position);
        }

        /// <summary>
        /// Fires only when the ship's cooldown allows it, the game is not over and the big button
        /// is down. The fire point is the ship position plus AmmoPositions[CurrentEnergy - 1], so
        /// an energy of 3 uses index 2. CurrentEnergy must therefore be at least 1 here.
        /// </summary>
        private void Shoot(GameTime gameTime, StarSucker sucker, StarSucker opponent, PlayerIndex suckerIndex)
        {
            if (sucker.CanShoot(gameTime) && !IsGameOver)
            {
                if (Globals.Controller.CurrentState(suckerIndex).IsButtonDown(BuzzStates.BigButton))
                {
                    Sounds.PlayShot();
                    Vector2 pos = sucker.Position + sucker.AmmoPositions[sucker.CurrentEnergy - 1];
                    // The target position is copied at firing time, and the opponent reference is
                    // passed along for hit handling with AddExplosion.
                    _shots.Add(new Shot(GetCamera, pos, opponent.Position, opponent, sucker.TheColor,AddExplosion));
                    _explosions[sucker].AddParticles(sucker.Position + sucker.AmmoPositions[sucker.CurrentEnergy - 1]);
                    // Called after the fire point and particles use CurrentEnergy, so both read
                    // the value from before this shot.
                    sucker.Shoot(gameTime);

                }
            }
        }

        /// <summary>
        /// Walks backwards so that RemoveAt never shifts an entry that has not been checked yet. It
        /// operates on _shots directly.
        /// </summary>
        private void CleanShots(List<Shot> shots)
        {
             for (int i=_shots.Count-1; i >= 0;i--)
             {
                 if (_shots[i].IsFinished)
                 {
                 _shots.RemoveAt(i);
                 }
            }
        }

        /// <summary>
        /// Assigned from outside this class; Draw switches between the first two, and OnExit
        /// restores the third.
        /// </summary>
        public Viewport LeftViewport { get; set; }
        public Viewport RightViewport { get; set; }
        public Viewport DefaultViewport { get; set; }

        private List<Shot> _shots = new List<Shot>();

        private ExplosionParticleSystem _gameoverexplosion;
        private bool _showLeft = true;

        private ExplosionParticleSystem whiteExplosions;
        private ExplosionParticleSystem blackExplosions;

        private SimpleText _winnerText;
        private SimpleText _loserText;

        private double _gameOverMilliSeconds;

        /// <summary>
        /// The left ship is checked first, so if both ships are dead the right one is reported as
        /// the winner. Globals.WinnerIsLeft is rewritten on every read. The winner text takes the
        /// colour of its ship's explosions: black for the left ship and white for the right ship.
        /// </summary>
        public bool IsGameOver
        {
            get
            {
                if (StarSuckerLeft.IsDead)
                {
                    Globals.WinnerIsLeft = false;
                    if (!_finalExplosionStarted)
                    {
                        _winnerText.Position = StarSuckerRight.Position + new Vector2(-50,-100);
                        _loserText.Position = StarSuckerLeft.Position + new Vector2(-50, -100);

                        _winnerText.Color = Color.White;
                        _loserText.Color= Color.Black;

                        // Makes the text placement happen once per match, so the texts can drift
                        // away afterwards; Load clears the flag.
                        _finalExplosionStarted = true;
                    }
                    return true;
                }
                else
                {
                    if (StarSuckerRight.IsDead)
                    {
                        Globals.WinnerIsLeft = true;
                        if (!_finalExplosionStarted)
                        {
                            _winnerText.Position = StarSuckerLeft.Position + new Vector2(-50, -100);
                            _loserText.Position = StarSuckerRight.Position + new Vector2(-50, -100);

                            _winnerText.Color = Color.Black;
                            _loserText.Color = Color.White;


                            _finalExplosionStarted = true;
                        }
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Raised by Update after the game-over delay; it is cleared in Load and OnExit.
        /// </summary>
        public bool ReadyForInputAfterGameover { get; private set; }

        private bool _finalExplosionStarted;
    }
}
