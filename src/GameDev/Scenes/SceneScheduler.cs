/*
 * Holds the scene changes in the order they were added. On each update it takes the first change
 * whose From is the shown scene and whose condition holds, then exits and hides that scene and
 * enters the target.
 */
using System.Collections.Generic;
using GameDev.Utils;
using Microsoft.Xna.Framework;

namespace GameDev.Scenes
{
    /// <summary>
    /// Shows one scene at a time and switches scenes by their SceneChanges. The From scene of the
    /// first change added is entered at once.
    /// </summary>
    public class SceneScheduler : GameComponent
    {
        private readonly List<SceneChange> _sceneChanges = new List<SceneChange>();

        private Scene _currentScene;

        public SceneScheduler()
            : base(GameDevGame.Current)
        {
        }

        public void AddSceneChange(SceneChange sceneChange)
        {
            _sceneChanges.Add(sceneChange);
            if (_currentScene == null)
            {
                Enter(sceneChange.From, null);
            }
        }

        public override void Update(GameTime gameTime)
        {
            foreach (SceneChange sceneChange in _sceneChanges)
            {
                if (sceneChange.From == _currentScene && sceneChange.Condition(gameTime))
                {
                    _currentScene.OnExit();
                    _currentScene.Hide();
                    Enter(sceneChange.To, sceneChange.From);
                    // Returning here stops after one switch, so at most one change fires per
                    // update. The new scene's conditions are first tested on the next update.
                    return;
                }
            }
        }

        private void Enter(Scene scene, Scene previousScene)
        {
            _currentScene = scene;
            // Load runs on every entry, not just once, so a re-entered scene reloads before its
            // OnEnter runs.
            scene.Load();
            scene.OnEnter(previousScene);
            scene.Enabled = true;
            scene.Visible = true;
        }
    }
}
