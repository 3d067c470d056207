using System;
using GameDev.Utils;
using Microsoft.Xna.Framework;

namespace GameDev.Scenes
{
    /// <summary>
    /// One screen of the game. The SceneScheduler calls Load and then OnEnter on every entry, and
    /// OnExit before it hides the scene again.
    /// </summary>
    public abstract class Scene : DrawableGameComponent
    {
        protected Scene()
            : base(GameDevGame.Current)
        {
        }

        public virtual void Load()
        {
        }

        public virtual void OnEnter(Scene previousScene)
        {
        }

        public virtual void OnExit()
        {
        }

        /// <summary>
        /// A hidden scene is neither updated nor drawn.
        /// </summary>
        public void Hide()
        {
            Enabled = false;
            Visible = false;
        }

        /// <summary>
        /// Initializes a part of the scene without handing it to the game, so only the scene
        /// updates and draws it.
        /// </summary>
        protected void AddComponentNoUpdate(IGameComponent component)
        {
            component.Initialize();
        }

        /// <summary>
        /// Releases a part added with AddComponentNoUpdate.
        /// </summary>
        protected void RemoveComponentNoUpdate(IGameComponent component)
        {
            (component as IDisposable)?.Dispose();
        }
    }
}
