/*
 * Button states as bit flags, so several can be combined: BigButton plus Blue is 17. A per-player
 * controller interface follows.
 */
using System;
using Microsoft.Xna.Framework;

namespace Starsuckers.Util
{
    [Flags]
    public enum BuzzStates
    {
        None = 0,
        BigButton = 1,
        Yellow = 2,
        Green = 4,
        Orange = 8,
        Blue = 16,
    }

    public interface IBuzzController
    {
        void GetStates(PlayerIndex playerIndex);

        BuzzStates CurrentState(PlayerIndex playerIndex);
    }
}
