using System;
using System.Collections.Generic;
using System.IO;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace GameDev.Utils
{
    /// <summary>
    /// Base game: the single running game is reachable through Current, with its graphics device
    /// manager, sprite batch and content.
    /// </summary>
    public class GameDevGame : Game
    {
        private static readonly Random _rnd = new Random();

        public static GameDevGame Current { get; private set; }

        public GraphicsDeviceManager GraphicsDeviceManager { get; private set; }

        public SpriteBatch SpriteBatch { get; private set; }

        public GameDevGame()
        {
            Current = this;
            GraphicsDeviceManager = new GraphicsDeviceManager(this);
            // More samples than 4 are not offered by every driver, and the device fails without them.
            GraphicsDeviceManager.PreparingDeviceSettings += (sender, e) =>
                e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount =
                    Math.Min(e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount, 4);
            Content = new FileContentManager(Services);
        }

        protected override void Initialize()
        {
            // The sprite batch exists before base.Initialize, which calls LoadContent.
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            base.Initialize();
        }

        public static float RandomBetween(float min, float max)
        {
            return min + (float)_rnd.NextDouble() * (max - min);
        }

        /// <summary>
        /// Both bounds are included.
        /// </summary>
        public static int RandomBetween(int min, int max)
        {
            return _rnd.Next(min, max + 1);
        }

        /// <summary>
        /// Loads each asset once from the plain file beside the game: PNG textures, WAV sound
        /// effects, OGG songs and TTF fonts.
        /// </summary>
        private class FileContentManager : ContentManager
        {
            public FileContentManager(IServiceProvider services)
                : base(services)
            {
            }

            public override T Load<T>(string assetName)
            {
                if (!LoadedAssets.TryGetValue(assetName, out object asset))
                {
                    asset = Read(typeof(T), assetName.Replace('\\', '/'));
                    LoadedAssets.Add(assetName, asset);
                }
                return (T)asset;
            }

            private object Read(Type type, string path)
            {
                if (type == typeof(Song))
                {
                    // Songs open relative to the current directory.
                    string file = Path.Combine(AppContext.BaseDirectory, path + ".ogg");
                    return Song.FromUri(path, new Uri(Path.GetRelativePath(Environment.CurrentDirectory, file), UriKind.Relative));
                }

                using (Stream stream = TitleContainer.OpenStream(path + Extensions[type]))
                {
                    if (type == typeof(Texture2D))
                        return Texture2D.FromStream(((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice, stream);
                    if (type == typeof(SoundEffect))
                        return SoundEffect.FromStream(stream);
                    var fonts = new FontSystem();
                    fonts.AddFont(stream);
                    return fonts;
                }
            }

            private static readonly Dictionary<Type, string> Extensions = new Dictionary<Type, string>
            {
                { typeof(Texture2D), ".png" },
                { typeof(SoundEffect), ".wav" },
                { typeof(FontSystem), ".ttf" },
            };
        }
    }
}
