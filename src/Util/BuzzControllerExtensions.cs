/*
 * Helpers on BuzzStates: IsButtonDown is true when every bit of checkState is set in state, and
 * AnykeyPressed is true for any value other than None.
 */
using System;

namespace Starsuckers.Util
{
    public static class BuzzControllerExtensions
    {
        public static bool IsButtonDown(this BuzzStates state, BuzzStates checkState)
        {
            return state.HasFlag(checkState);
        }

        public static bool AnykeyPressed(this BuzzStates state)
        {
            return !state.Equals(BuzzStates.None);
        }
    }
}
