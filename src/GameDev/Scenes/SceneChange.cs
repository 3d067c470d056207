using System;
using Microsoft.Xna.Framework;

namespace GameDev.Scenes
{
    /// <summary>
    /// Leaves From for To on the first update in which the condition holds while From is shown.
    /// </summary>
    public class SceneChange
    {
        public Scene From { get; private set; }

        public Scene To { get; private set; }

        public Func<GameTime, bool> Condition { get; private set; }

        public SceneChange(Scene from, Scene to, Func<GameTime, bool> condition)
        {
            From = from;
            To = to;
            Condition = condition;
        }
    }
}
