/*
 * Holds game-wide values: the scene size, a controller that is created as a BuzzSimulator the
 * first time it is read and reused after that, and a flag that records which side won.
 */
using Starsuckers.Util;
namespace Starsuckers.Util
{
    public static class Globals
    {
        public const int GameSceneWidth = 2000;
        public const int GameSceneHeight = 1200;

        private static IBuzzController _controller;
        public static IBuzzController Controller
        {
            get
            {
                if (_controller == null)
                {
                    _controller = new BuzzSimulator();
                }
                return _controller;
            }
        }

        public static bool WinnerIsLeft { get; set; }
        
    }
}
