using FontStashSharp;
using GameDev.Utils;

namespace Starsuckers.Util
{
    public static class FontHolder
    {
        public static SpriteFontBase WinnerFont
        {
            // Each read looks up the cached font file and asks it for a 48-pixel font.
            get { return GameDevGame.Current.Content.Load<FontSystem>("Content\\Fonts\\WinnerFont").GetFont(48); }
        }
    }
}
