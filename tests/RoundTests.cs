/*
 * These tests drive the running game through a shared GameFixture: a test starts a round or
 * returns to the splash, feeds virtual gamepad buttons and axes, and advances frames. It then
 * checks state read inside Do and Until callbacks, whose values come back to the test body. The
 * Left, Right, Galaxy and Shots helpers fetch non-public members of the current GameScene by name
 * on every access. They therefore follow the new scene objects after a fresh round starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Starsuckers.Scenes;
using Starsuckers.Sprites;
using Starsuckers.Stubs;
using Starsuckers.Util;
using GameDev.Particles;
using GameDev.Text;
using Xunit;

namespace Starsuckers.Tests
{
    /// <summary>
    /// xUnit shares the "Game" collection fixture and runs the classes in it one after another, so
    /// these tests and SplashTests all act on one game instance.
    /// </summary>
    [Collection("Game")]
    public class RoundTests
    {
        private readonly GameFixture _game;

        public RoundTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Evaluated on each access, so after StartRound or BackToSplash every helper reads from
        /// whatever GameScene.Current is at that moment.
        /// </summary>
        private static GameScene Scene => GameScene.Current;

        /// <summary>
        /// The string must match the scene's member name exactly, or the lookup cannot find it.
        /// </summary>
        private static StarSucker Left => GameFixture.Private<StarSucker>(Scene, "StarSuckerLeft");

        private static StarSucker Right => GameFixture.Private<StarSucker>(Scene, "StarSuckerRight");

        private static Galaxy Galaxy => GameFixture.Private<Galaxy>(Scene, "Galaxy");

        private static List<Shot> Shots => GameFixture.Private<List<Shot>>(Scene, "_shots");

        [Fact]
        public void AButtonAfterBothLetGoStartsARound()
        {
            _game.StartRound();
            // keepHolding leaves the buttons from the round pressed while the splash comes back,
            // so the next 30 frames test that an old press is ignored.
            _game.BackToSplash(keepHolding: true);
            _game.Frames(30);
            Assert.False(_game.Do(() => Scene.Enabled), "a button held from before started a round");

            _game.ReleaseAll();
            // Only after everything is released does a full right trigger on pad 1 count as a new
            // press and start the round.
            _game.Axis(1, VirtualGamepads.RightTrigger, 1);
            _game.Do(() =>
            {
                Assert.True(Scene.Enabled && Scene.Visible);
                Assert.False(SplashScene.Current.Enabled || SplashScene.Current.Visible);
                // A fresh galaxy is 10 tiles by 6 and uses exactly 4 distinct colours.
                Assert.Equal(10, Galaxy.Tiles.GetLength(0));
                Assert.Equal(6, Galaxy.Tiles.GetLength(1));
                Assert.Equal(4, Galaxy.Tiles.Cast<GalaxyTile>().Select(tile => tile.GalaxyColor).Distinct().Count());
                // Ships start on the same height, 35 and 1965 along x.
                Assert.Equal(new Vector2(35, 600), Left.Position);
                Assert.Equal(new Vector2(1965, 600), Right.Position);
            });
        }

        [Fact]
        public void EachHalfFollowsItsOwnShipAndShowsItsArrow()
        {
            _game.StartRound();
            // The rotation is read before the screenshot and compared after it, so the tiles must
            // have turned in between.
            float rotation = _game.Do(() => Galaxy.Tiles[0, 0].ImageRotation);
            Color[] screen = _game.Screenshot();

            // Each camera puts its ship at (300, 360) of its half, the arrow 150 toward the enemy.
            Assert.True(Covered(screen, 300, 360, c => c.R < 10 && c.G < 10 && c.B < 10), "left half: black ship");
            // The screenshot is row-major with width 1280, and the right half starts at x 640, so
            // its ship centre is column 940.
            Assert.True(Covered(screen, 640 + 300, 360, c => c.R > 245 && c.G > 245 && c.B > 245), "right half: white ship");
            Assert.True(Covered(screen, 300 + 150, 360, IsArrow), "left half: arrow");
            Assert.True(Covered(screen, 640 + 300 - 150, 360, IsArrow), "right half: arrow");
            Assert.NotEqual(rotation, _game.Do(() => Galaxy.Tiles[0, 0].ImageRotation));
            // The star layers begin left of the scene, so stars reach the left edge of the view.
            Assert.Contains(Enumerable.Range(0, 720 * 50), i => screen[i / 50 * 1280 + i % 50].R > 60);
        }

        private static bool IsArrow(Color color)
        {
            // Strongly red pixels count as the arrow, which sets it apart from the black and white
            // ships.
            return color.R > 150 && color.G < 100 && color.B < 100;
        }

        /// <summary>
        /// Most of the 5x5 points 4 pixels apart around (x, y) pass the test; the top star layer
        /// may cover a few.
        /// </summary>
        private static bool Covered(Color[] screen, int x, int y, Func<Color, bool> test)
        {
            // dx and dy each take -8, -4, 0, 4 and 8, giving 25 samples, and 20 must pass, so up
            // to 5 may fail. Nothing checks bounds, so x and y must stay at least 8 pixels inside
            // the 1280-wide screen.
            int count = 0;
            for (int dx = -8; dx <= 8; dx += 4)
                for (int dy = -8; dy <= 8; dy += 4)
                    if (test(screen[(y + dy) * 1280 + x + dx]))
                        count++;
            return count >= 20;
        }

        [Fact]
        public void AColourFliesToTheNearestGalaxyOfItAndSucksIt()
        {
            _game.StartRound();
            // The target is worked out before pressing A, from the ship's start position and the
            // green colour.
            GalaxyTile first = _game.Do(() => Galaxy.GetWantedGalaxyTile(Left, GalaxyColor.Green));
            _game.Button(0, VirtualGamepads.A, true);
            // Checked in the update after the ship arrives, before it flies on to the next one.
            GalaxyTile next = null;
            // The callback is repeated until it returns true, so the arrival checks run in the
            // very update where the position matches.
            _game.Until(() =>
            {
                if (Left.Position != first.GalaxyAbsolutePosition)
                    return false;
                Assert.True(first.IsDead);
                // Sucking one galaxy raises energy from 0 to 1 and leaves exhaust entries queued
                // on the ship.
                Assert.Equal(1, Left.CurrentEnergy);
                Assert.NotEmpty(GameFixture.Private<Queue<StarsuckerExhaust>>(Left, "_exhausts"));
                // Energy is forced to 6 before picking the next target, so the second trip shows
                // that a ship at 6 does not suck and keeps 6.
                Left.CurrentEnergy = 6;
                next = Galaxy.GetWantedGalaxyTile(Left, GalaxyColor.Green);
                return true;
            });

            Assert.NotSame(first, next);
            _game.Until(() => Left.Position == next.GalaxyAbsolutePosition);
            _game.Do(() =>
            {
                Assert.False(next.IsDead, "a full ship sucked a galaxy");
                Assert.Equal(6, Left.CurrentEnergy);
            });
        }

        [Fact]
        public void TheLeftStickNudgesTheShipUntilTheGameIsOver()
        {
            _game.StartRound();
            Vector2 start = _game.Do(() => Left.Position);
            // The Y axis at -1 is expected to lower the ship's Y, which moves it up the screen.
            // Each coordinate must change by more than 5 within 10 frames.
            _game.Axis(0, VirtualGamepads.LeftStickX, 1);
            _game.Axis(0, VirtualGamepads.LeftStickY, -1);
            _game.Frames(10);
            Vector2 moved = _game.Do(() => Left.Position);
            Assert.True(moved.X > start.X + 5, "stick right");
            Assert.True(moved.Y < start.Y - 5, "stick up moves up the screen");

            // Killing the right ship ends the game. After 2 frames the position is sampled, then
            // 10 more frames with the stick still held must leave it unchanged.
            _game.Do(() => Right.IsDead = true);
            _game.Frames(2);
            moved = _game.Do(() => Left.Position);
            _game.Frames(10);
            Assert.Equal(moved, _game.Do(() => Left.Position));
        }

        [Fact]
        public void TheBigButtonFiresOnlyWithAChargeAndTwiceASecond()
        {
            _game.StartRound();
            // With the left trigger held and no charge, 10 frames must produce no shot.
            _game.Axis(0, VirtualGamepads.LeftTrigger, 1);
            _game.Frames(10);
            Assert.Empty(_game.Do(() => Shots));

            Vector2 muzzle = _game.Do(() =>
            {
                Left.CurrentEnergy = 3;
                // The expected aim starts at the third ammo slot offset from the ship, not at its
                // centre.
                return Left.Position + Left.AmmoPositions[2];
            });
            // Values are read in the update where the shot count changes; the test's next
            // action may come a few updates later.
            int energy = 0;
            double first = 0, second = 0;
            // Energy and shot time are read in the same update the shot appears, so each shot
            // costs one charge: 3 becomes 2, then 1.
            _game.Until(() =>
            {
                energy = Left.CurrentEnergy;
                first = Left.LastShotMilliseconds;
                return Shots.Count == 1;
            });
            Assert.Equal(2, energy);
            _game.Do(() =>
            {
                Vector2 aim = Vector2.Normalize(Right.Position - muzzle);
                // Only the direction is compared, to 3 decimal places, since SpeedVector's length
                // is not asserted.
                Assert.Equal(aim.X, Vector2.Normalize(Shots[0].SpeedVector).X, 3);
                Assert.Equal(aim.Y, Vector2.Normalize(Shots[0].SpeedVector).Y, 3);
            });
            _game.Until(() =>
            {
                energy = Left.CurrentEnergy;
                second = Left.LastShotMilliseconds;
                return Shots.Count == 2;
            });
            // More than 500 ms between shots means at most two shots a second.
            Assert.True(second - first > 500);
            Assert.Equal(1, energy);
        }

        [Fact]
        public void AHitTakesAChargeAndAHitAtZeroKills()
        {
            _game.StartRound();
            _game.Do(() =>
            {
                // Putting Right 200 units away lets the two charges of Left reach it quickly.
                Right.Position = Left.Position + new Vector2(200, 0);
                Left.CurrentEnergy = 2;
                Right.CurrentEnergy = 1;
            });
            _game.Axis(0, VirtualGamepads.LeftTrigger, 1);
            bool dead = true;
            // IsDead is captured in the update where energy hits 0, so the first hit only drains
            // Right's single charge and the second hit, at 0, kills.
            _game.Until(() =>
            {
                dead = Right.IsDead;
                return Right.CurrentEnergy == 0;
            });
            Assert.False(dead);
            _game.Until(() => Right.IsDead);
            Assert.True(_game.Do(() => Scene.IsGameOver));
        }

        [Fact]
        public void AShotFliesAtMost5000()
        {
            _game.StartRound();
            _game.Do(() =>
            {
                // The shot is built directly and updated by hand. It must still fly after 1250
                // updates and finish on the 1251st, which places the 5000 limit in that step.
                var shot = new Shot(() => null, Vector2.Zero, Vector2.UnitX, Right, Color.White, sucker => { });
                for (int i = 0; i < 1250; i++)
                    shot.Update(_game.GameTime);
                Assert.False(shot.IsFinished);
                shot.Update(_game.GameTime);
                Assert.True(shot.IsFinished);
            });
        }

        [Fact]
        public void GameOverStopsPlayShowsTheLabelsAndReturnsToTheSplash()
        {
            _game.StartRound();
            // A fresh ship has 0 energy, so one hit kills Left and makes Right the winner. That
            // matches the white winner text and black loser text of the white and black ships.
            _game.Do(() => Left.Hit());
            _game.Frames(2);
            _game.Do(() =>
            {
                Assert.True(Scene.IsGameOver);
                Assert.False(Globals.WinnerIsLeft);
                Assert.Equal(Color.White, GameFixture.Private<SimpleText>(Scene, "_winnerText").Color);
                Assert.Equal(Color.Black, GameFixture.Private<SimpleText>(Scene, "_loserText").Color);
                Assert.True(GameFixture.Private<SimpleText>(Scene, "_loserText").Transparency < 1);
                Right.CurrentEnergy = 3;
            });

            Vector2 right = _game.Do(() => Right.Position);
            // A held button and trigger on pad 1 for 130 frames must neither move Right, fire, nor
            // spend its 3 charges, and they keep the scene from being ready for input.
            _game.Button(1, VirtualGamepads.A, true);
            _game.Axis(1, VirtualGamepads.LeftTrigger, 1);
            _game.Frames(130);
            _game.Do(() =>
            {
                Assert.Equal(right, Right.Position);
                Assert.Empty(Shots);
                Assert.Equal(3, Right.CurrentEnergy);
                Assert.False(Scene.ReadyForInputAfterGameover, "ready while a button is held");
            });

            _game.ReleaseAll();
            Assert.True(_game.Do(() => Scene.ReadyForInputAfterGameover));
            // Y on pad 0 leaves game over for the splash, and the viewport is back to the full
            // 1280 width.
            _game.Button(0, VirtualGamepads.Y, true);
            _game.Do(() =>
            {
                Assert.True(SplashScene.Current.Enabled);
                Assert.False(Scene.Enabled || Scene.Visible);
                Assert.Equal(1280, _game.Game.GraphicsDevice.Viewport.Width);
            });

            _game.StartRound();
            _game.Do(() =>
            {
                Assert.False(Scene.IsGameOver);
                Assert.Empty(Shots);
                // A new round clears shots, dead tiles and energy, and keeps one explosion system
                // for each of the two ships.
                Assert.Equal(2, GameFixture.Private<Dictionary<StarSucker, ExplosionParticleSystem>>(Scene, "_explosions").Count);
                Assert.Equal(0, Left.CurrentEnergy);
                Assert.Equal(0, Right.CurrentEnergy);
                Assert.DoesNotContain(Galaxy.Tiles.Cast<GalaxyTile>(), tile => tile.IsDead);
            });
        }

        [Fact]
        public void InputCountsOnlyTwoSecondsAfterGameOver()
        {
            _game.StartRound();
            // The time is read in the same update as the killing hit, so the measured gap to
            // readiness exceeds 2000 ms.
            double over = _game.Do(() =>
            {
                Left.Hit();
                return _game.GameTime.TotalGameTime.TotalMilliseconds;
            });
            _game.Until(() => Scene.ReadyForInputAfterGameover);
            Assert.True(_game.Do(() => _game.GameTime.TotalGameTime.TotalMilliseconds) - over > 2000);
        }
    }
}
