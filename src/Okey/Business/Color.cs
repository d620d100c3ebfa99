/*
 * Defines the four tile colours; their declaration order drives Tile.CompareTo.
 */
namespace Okey.Business
{
    using System;

    [Serializable]
    public enum Color
    {
        RED,
        BLACK,
        BLUE,
        ORANGE
    }
}
