/*
 * Turns a buzzer state into a single galaxy colour.
 */
using Microsoft.Xna.Framework.Audio;
using GameDev.Utils;

namespace Starsuckers.Util
{
    public static class Common
    {
        /// <summary>
        /// Checks run in a fixed order, so Green | Blue gives Green. A state with only BigButton,
        /// or None, gives Empty.
        /// </summary>
        public static GalaxyColor BuzzStateToGalaxyColor(BuzzStates state)
        {
            if (state.IsButtonDown(BuzzStates.Green))
                return GalaxyColor.Green;
            if (state.IsButtonDown(BuzzStates.Orange))
                return GalaxyColor.Orange;
            if (state.IsButtonDown(BuzzStates.Blue))
                return GalaxyColor.Blue;
            if (state.IsButtonDown(BuzzStates.Yellow))
                return GalaxyColor.Yellow;
            return GalaxyColor.Empty;
        }
    }
}
