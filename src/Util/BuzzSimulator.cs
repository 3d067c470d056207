/*
 * Maps Xbox gamepad buttons onto Buzz buzzer flags for up to four players, so the game can be
 * played without Buzz hardware. GetStates polls one pad and stores the combined flags, and
 * CurrentState returns the last stored value.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Starsuckers.Util
{
    public class BuzzSimulator : IBuzzController
	{
        private Dictionary<PlayerIndex, BuzzStates> _buzzStates;

        public BuzzSimulator()
        {
            // All four players are seeded with None, so CurrentState works before any polling.
            this._buzzStates = new Dictionary<PlayerIndex, BuzzStates>();
            this.AddState(PlayerIndex.One, BuzzStates.None);
            this.AddState(PlayerIndex.Two, BuzzStates.None);
            this.AddState(PlayerIndex.Three, BuzzStates.None);
            this.AddState(PlayerIndex.Four, BuzzStates.None);
        }

        public void GetStates(PlayerIndex playerIndex)
        {
            GamePadState state = GamePad.GetState(playerIndex);
            BuzzStates buzzState = BuzzStates.None;
            // Flags combine: holding A and Y gives Green | Yellow.
            if (state.IsButtonDown(Buttons.A))
                buzzState |= BuzzStates.Green;
            if (state.IsButtonDown(Buttons.B))
                buzzState |= BuzzStates.Orange;
            if (state.IsButtonDown(Buttons.X))
                buzzState |= BuzzStates.Blue;
            if (state.IsButtonDown(Buttons.Y))
                buzzState |= BuzzStates.Yellow;
            // Either trigger counts as the big button.
            if (state.IsButtonDown(Buttons.LeftTrigger) || state.IsButtonDown(Buttons.RightTrigger))
                buzzState |= BuzzStates.BigButton;
            this.AddState(playerIndex, buzzState);
        }

        public BuzzStates CurrentState(PlayerIndex playerIndex)
        {
            return this._buzzStates[playerIndex];
        }

        /// <summary>
        /// Overwrites an existing entry or adds a new one, so repeated polls never throw on
        /// duplicate keys.
        /// </summary>
        private void AddState(PlayerIndex playerIndex, BuzzStates state)
        {
            if (this._buzzStates.ContainsKey(playerIndex))
            {
                this._buzzStates[playerIndex] = state;
                return;
            }
            this._buzzStates.Add(playerIndex, state);
        }
    }
}
