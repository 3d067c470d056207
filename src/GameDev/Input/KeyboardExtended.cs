using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameDev.Input
{
    /// <summary>
    /// Keeps the keyboard states of the last two GetState calls.
    /// </summary>
    public class KeyboardExtended
    {
        public static KeyboardExtended Current { get; } = new KeyboardExtended();

        private KeyboardState _previousState;

        private KeyboardState _currentState;

        public KeyboardState GetState(GameTime gameTime)
        {
            _previousState = _currentState;
            _currentState = Keyboard.GetState();
            return _currentState;
        }

        /// <summary>
        /// True only in the poll in which the key went down.
        /// </summary>
        public bool WasSingleClick(Keys key)
        {
            return _currentState.IsKeyDown(key) && _previousState.IsKeyUp(key);
        }
    }
}
