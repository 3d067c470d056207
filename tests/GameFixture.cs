using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Starsuckers.Scenes;
using Starsuckers.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Starsuckers.Tests
{
    /// <summary>
    /// Runs one StarsuckersGame, started as Program starts it, on its own thread for all tests,
    /// with a component that runs the tests' actions inside the game's Update, and after the
    /// scenes in its Draw.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        private readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();
        private readonly ConcurrentQueue<Action> _drawActions = new ConcurrentQueue<Action>();
        private readonly ConcurrentQueue<Action> _watches = new ConcurrentQueue<Action>();
        private readonly Thread _thread;
        private readonly TaskCompletionSource<bool> _started = new TaskCompletionSource<bool>();
        private long _frames;
        private long _draws;

        public StarsuckersGame Game { get; private set; }

        public GameTime GameTime { get; private set; }

        public GameFixture()
        {
            _thread = new Thread(() =>
            {
                try
                {
                    using (StarsuckersGame game = new StarsuckersGame())
                    {
                        Game = game;
                        game.Components.Add(new Driver(game, this));
                        game.Run();
                    }
                }
                catch (Exception e)
                {
                    _started.TrySetException(e);
                }
            });
            _thread.Start();
            Assert.True(_started.Task.Wait(Timeout), "the game did not start");
            Do(VirtualGamepads.Attach);
            Frames(5);
        }

        /// <summary>
        /// Runs the function in the game's next Update and returns its result.
        /// </summary>
        public T Do<T>(Func<T> function)
        {
            var done = new TaskCompletionSource<T>();
            _actions.Enqueue(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            Assert.True(done.Task.Wait(Timeout), "the game stopped updating");
            return done.Task.Result;
        }

        public void Do(Action action)
        {
            Do(() => { action(); return true; });
        }

        /// <summary>
        /// Waits until the game has run this many more updates.
        /// </summary>
        public void Frames(int count)
        {
            long target = Interlocked.Read(ref _frames) + count;
            Assert.True(SpinWait.SpinUntil(() => Interlocked.Read(ref _frames) >= target, Timeout), "the game stopped updating");
        }

        /// <summary>
        /// Waits until the game has drawn this many more frames. Input changes are read at the
        /// start of the next frame, which may run several updates when the game runs slowly.
        /// </summary>
        public void Draws(int count)
        {
            long target = Interlocked.Read(ref _draws) + count;
            Assert.True(SpinWait.SpinUntil(() => Interlocked.Read(ref _draws) >= target, Timeout), "the game stopped drawing");
        }

        /// <summary>
        /// Runs updates until the condition, read in the game's thread at the start of every
        /// update, holds.
        /// </summary>
        public void Until(Func<bool> condition, int maxFrames = 1200)
        {
            var done = new TaskCompletionSource<bool>();
            int frames = 0;
            Action watch = null;
            watch = () =>
            {
                try
                {
                    if (condition() || ++frames >= maxFrames)
                        done.SetResult(frames < maxFrames);
                    else
                        _watches.Enqueue(watch);
                }
                catch (Exception e) { done.SetException(e); }
            };
            _watches.Enqueue(watch);
            Assert.True(done.Task.Wait(Timeout), "the game stopped updating");
            Assert.True(done.Task.Result, "the condition did not hold in " + maxFrames + " updates");
        }

        public void Button(int player, int button, bool down)
        {
            Do(() => VirtualGamepads.SetButton(player, button, down));
            Draws(2);
        }

        public void Axis(int player, int axis, float value)
        {
            Do(() => VirtualGamepads.SetAxis(player, axis, value));
            Draws(2);
        }

        public void ReleaseAll()
        {
            Do(VirtualGamepads.ReleaseAll);
            Draws(2);
        }

        /// <summary>
        /// Ends any round, as a lost round ends, and returns to the splash.
        /// </summary>
        public void BackToSplash(bool keepHolding = false)
        {
            ReleaseAll();
            if (Do(() => GameScene.Current.Enabled))
            {
                Do(() => Private<Sprites.StarSucker>(GameScene.Current, "StarSuckerLeft").IsDead = true);
                Until(() => GameScene.Current.ReadyForInputAfterGameover);
                Button(0, VirtualGamepads.A, true);
                if (!keepHolding)
                    ReleaseAll();
            }
            Assert.True(Do(() => SplashScene.Current.Enabled));
        }

        /// <summary>
        /// Starts a fresh round from the splash with the big button.
        /// </summary>
        public void StartRound()
        {
            BackToSplash();
            Until(() => SplashScene.Current.ReadyForInput);
            Button(0, VirtualGamepads.A, false);
            Axis(0, VirtualGamepads.LeftTrigger, 1);
            Assert.True(Do(() => GameScene.Current.Enabled));
            ReleaseAll();
        }

        /// <summary>
        /// The back buffer as the next frame draws it.
        /// </summary>
        public Color[] Screenshot()
        {
            var done = new TaskCompletionSource<Color[]>();
            _drawActions.Enqueue(() =>
            {
                var pixels = new Color[1280 * 720];
                Game.GraphicsDevice.GetBackBufferData(pixels);
                done.SetResult(pixels);
            });
            Assert.True(done.Task.Wait(Timeout), "the game stopped drawing");
            return done.Task.Result;
        }

        /// <summary>
        /// Reads a private field or property.
        /// </summary>
        public static T Private<T>(object owner, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            Type type = owner as Type ?? owner.GetType();
            object instance = owner is Type ? null : owner;
            PropertyInfo property = type.GetProperty(name, flags);
            return (T)(property != null ? property.GetValue(instance) : type.GetField(name, flags).GetValue(instance));
        }

        public void Dispose()
        {
            _actions.Enqueue(() => Game.Exit());
            _thread.Join(Timeout);
        }

        private class Driver : DrawableGameComponent
        {
            private readonly GameFixture _fixture;

            public Driver(Game game, GameFixture fixture)
                : base(game)
            {
                _fixture = fixture;
                DrawOrder = int.MaxValue;
            }

            public override void Draw(GameTime gameTime)
            {
                while (_fixture._drawActions.TryDequeue(out Action action))
                    action();
                Interlocked.Increment(ref _fixture._draws);
            }

            public override void Update(GameTime gameTime)
            {
                _fixture.GameTime = gameTime;
                while (_fixture._actions.TryDequeue(out Action action))
                    action();
                for (int i = _fixture._watches.Count; i > 0 && _fixture._watches.TryDequeue(out Action watch); i--)
                    watch();
                Interlocked.Increment(ref _fixture._frames);
                _fixture._started.TrySetResult(true);
            }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
