/*
 * Tests keyboard handling by sending real key events to a game window with xdotool. One test
 * starts a separate game process and presses Escape until it exits with code 0. The other presses
 * F11 on the fixture's game in this process and checks that full screen flips once per press.
 * PressKey focuses the process's first window, then holds the key while the given action runs, so
 * a hold can last for wall time or for drawn frames.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Starsuckers.Tests
{
    [Collection("Game")]
    public class KeyTests
    {
        private readonly GameFixture _game;

        public KeyTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Holds a key on the process's window, as a player's key press through the X server,
        /// once that window has the focus, and lets it go after the hold.
        /// </summary>
        private static void PressKey(int processId, string key, Action hold)
        {
            // The --sync option waits until the process has a window, and only the first listed
            // window is used.
            string window = Xdotool("search --sync --pid " + processId).Split('\n')[0];
            for (int tries = 0; Xdotool("getwindowfocus") != window; tries++)
            {
                // After ten failed focus attempts the key is not pressed at all, and the caller's
                // assertions report the missing effect.
                if (tries == 10)
                    return;
                Xdotool("windowfocus --sync " + window);
                Thread.Sleep(100);
            }
            Xdotool("keydown " + key);
            hold();
            Xdotool("keyup " + key);
        }

        private static string Xdotool(string arguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { RedirectStandardOutput = true }))
            {
                // All output is read before waiting.
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output.Trim();
            }
        }

        [Fact]
        public void EscapeQuitsTheGame()
        {
            string game = Path.Combine(AppContext.BaseDirectory, "Starsuckers.dll");
            using (Process process = Process.Start(new ProcessStartInfo("dotnet", "\"" + game + "\"")))
            {
                // A key pressed before the game loop runs is missed, so it is pressed until the game ends.
                for (int i = 0; i < 20 && !process.HasExited; i++)
                {
                    // Twenty tries of a 300 ms hold plus up to a 1000 ms wait bound the test to
                    // about 26 s, plus xdotool time.
                    PressKey(process.Id, "Escape", () => Thread.Sleep(300));
                    process.WaitForExit(1000);
                }
                Assert.True(process.HasExited, "Escape did not quit");
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void F11TogglesFullScreenOncePerPress()
        {
            Assert.True(_game.Do(() => _game.Game.GraphicsDeviceManager.IsFullScreen));
            // The three-frame hold spans several polls, so a toggle on every poll would flip more
            // than once; the two draws after release let the game read the key-up.
            PressKey(Environment.ProcessId, "F11", () => _game.Draws(3));
            _game.Draws(2);
            Assert.False(_game.Do(() => _game.Game.GraphicsDeviceManager.IsFullScreen));
            PressKey(Environment.ProcessId, "F11", () => _game.Draws(3));
            _game.Draws(2);
            Assert.True(_game.Do(() => _game.Game.GraphicsDeviceManager.IsFullScreen));
        }
    }
}
