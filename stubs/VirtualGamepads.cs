// Stand-in for the players' two gamepads, which these machines lack: two SDL virtual joysticks,
// laid out as game controllers, that the game reads through GamePad.GetState as it reads real pads.
// Player one is the first attached, player two the second. Call from the game's thread.
using System;
using System.Runtime.InteropServices;

namespace Starsuckers.Stubs
{
    public static class VirtualGamepads
    {
        private const string Sdl = "libSDL2-2.0.so.0";

        private const int GameControllerType = 1;

        public const int A = 0, B = 1, X = 2, Y = 3;

        public const int LeftStickX = 0, LeftStickY = 1, LeftTrigger = 4, RightTrigger = 5;

        [DllImport(Sdl)]
        private static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);

        [DllImport(Sdl)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        private static readonly IntPtr[] _pads = new IntPtr[2];

        public static void Attach()
        {
            for (int player = 0; player < _pads.Length; player++)
            {
                if (_pads[player] == IntPtr.Zero)
                {
                    _pads[player] = SDL_JoystickOpen(SDL_JoystickAttachVirtual(GameControllerType, 6, 15, 0));
                }
            }
        }

        public static void SetButton(int player, int button, bool down)
        {
            SDL_JoystickSetVirtualButton(_pads[player], button, (byte)(down ? 1 : 0));
        }

        /// <summary>
        /// value runs from -1 to 1; on the sticks' Y axes a positive value is down, and a trigger
        /// is let go at -1.
        /// </summary>
        public static void SetAxis(int player, int axis, float value)
        {
            SDL_JoystickSetVirtualAxis(_pads[player], axis, (short)(value * short.MaxValue));
        }

        public static void ReleaseAll()
        {
            for (int player = 0; player < _pads.Length; player++)
            {
                for (int button = 0; button < 15; button++)
                    SetButton(player, button, false);
                for (int axis = 0; axis < 6; axis++)
                    SetAxis(player, axis, axis < LeftTrigger ? 0 : -1);
            }
        }
    }
}
