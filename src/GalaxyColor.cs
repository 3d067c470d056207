/*
 * Tile colors, with Empty meaning no color.
 */
namespace Starsuckers
{
    public enum GalaxyColor
    {
        Empty = 0,
        Blue = 1,
        Orange =2,
        Green = 3,
        Yellow = 4,
    }
}
