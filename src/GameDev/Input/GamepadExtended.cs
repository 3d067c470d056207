/*
 * Hands out one shared instance per player index and keeps the pad state that instance last
 * polled. Code that reads CurrentState sees the same snapshot until the next GetState call on that
 * instance.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameDev.Input
{
    /// <summary>
    /// One per player: keeps the gamepad state read by the last GetState.
    /// </summary>
    public class GamepadExtended
    {
        /// <summary>
        /// Filled lazily by Current. Entries are never removed, so a player index keeps the same
        /// instance for the life of the program.
        /// </summary>
        private static readonly Dictionary<PlayerIndex, GamepadExtended> _gamepads = new Dictionary<PlayerIndex, GamepadExtended>();

        private readonly PlayerIndex _playerIndex;

        public GamePadState CurrentState { get; private set; }

        private GamepadExtended(PlayerIndex playerIndex)
        {
            _playerIndex = playerIndex;
        }

        public static GamepadExtended Current(PlayerIndex playerIndex)
        {
            if (!_gamepads.TryGetValue(playerIndex, out GamepadExtended gamepad))
            {
                gamepad = new GamepadExtended(playerIndex);
                _gamepads.Add(playerIndex, gamepad);
            }
            return gamepad;
        }

        public GamePadState GetState(GameTime gameTime)
        {
            // CurrentState changes only here, by polling the pad for this instance's player index.
            CurrentState = GamePad.GetState(_playerIndex);
            return CurrentState;
        }
    }
}
