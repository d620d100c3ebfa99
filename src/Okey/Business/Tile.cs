/*
 * Represents one tile by value and colour plus the falseJoker and joker flags, with factories that
 * derive either kind from the face-up tile. Equality covers all four fields, while hashing and
 * CompareTo use only colour and value. ToString gives a short label.
 */
namespace Okey.Business
{
    using System;

    [Serializable]
    public class Tile
    {
        /// <summary>
        /// Face value; the rest of the code works with values 1 to 13.
        /// </summary>
        public int value;
        public Color color;
        public bool falseJoker;
        public bool joker;

        public Tile(int value, Color color, bool falseJoker, bool joker)
        {
            this.value = value;
            this.color = color;
            this.falseJoker = falseJoker;
            this.joker = joker;
        }

        public Tile(int value, Color color)
        {
            this.value = value;
            this.color = color;
            this.falseJoker = false;
            this.joker = false;
        }

        /// <summary>
        /// Copy constructor that copies all four fields.
        /// </summary>
        public Tile(Tile tile)
        {
            this.color = tile.color;
            this.value = tile.value;
            this.falseJoker = tile.falseJoker;
            this.joker = tile.joker;
        }

        public static Tile FalseJoker(int value, Color color)
        {
            var tile = new Tile(value, color)
            {
                falseJoker = true,
                joker = false
            };
            return tile;
        }

        public static Tile Joker(int value, Color color)
        {
            var tile = new Tile(value, color)
            {
                falseJoker = false,
                joker = true
            };
            return tile;
        }

        /// <summary>
        /// The result has the face-up colour and the next value, with 13 wrapping to 1. Example: a
        /// face-up black 13 gives a false joker black 1.
        /// </summary>
        public static Tile FalseJokerFromFaceUpTile(Tile faceUpTile)
        {
            var color = faceUpTile.GetColor();
            var value = faceUpTile.GetValue() + 1;
            if (value > 13)
            {
                value = 1;
            }

            return FalseJoker(value, color);
        }

        /// <summary>
        /// Uses the same value rule as FalseJokerFromFaceUpTile but sets the joker flag instead.
        /// </summary>
        public static Tile JokerFromFaceUpTile(Tile faceUpTile)
        {
            var color = faceUpTile.GetColor();
            var value = faceUpTile.GetValue() + 1;
            if (value > 13)
            {
                value = 1;
            }

            return Joker(value, color);
        }

        public bool IsFalseJoker()
        {
            return this.falseJoker;
        }

        public bool IsJoker()
        {
            return this.joker;
        }

        /// <summary>
        /// Orders by colour in enum declaration order (RED, BLACK, BLUE, ORANGE), then by value.
        /// The flags are ignored, so a tile and its flagged twin compare as 0 even though Equals is
        /// false.
        /// </summary>
        public int CompareTo(Tile tile)
        {
            if (this.color < tile.color)
            {
                return -1;
            }
            else if (this.color > tile.color)
            {
                return 1;
            }
            else if (this.value < tile.value)
            {
                return -1;
            }
            else if (this.value > tile.value)
            {
                return 1;
            }

            return 0;
        }

        public int GetValue()
        {
            return this.value;
        }

        public Color GetColor()
        {
            return this.color;
        }

        /// <summary>
        /// Combines only colour and value, so tiles that differ just in their flags share a hash;
        /// this still agrees with Equals because equal tiles always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var prime = 31;
            var result = 1;

            result = prime * result + this.color.GetHashCode();
            result = prime * result + this.value;

            return result;
        }

        /// <summary>
        /// Two tiles are equal only when they have the same runtime type, value, colour and both
        /// flags. HashSet, Frequency and List.Remove throughout the code depend on this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            var other = (Tile) obj;
            if (this.color != other.color)
            {
                return false;
            }

            if (this.value != other.value)
            {
                return false;
            }

            if (this.falseJoker != other.falseJoker)
            {
                return false;
            }

            if (this.joker != other.joker)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The falseJoker flag is checked first, so it gives prefix J even when joker is also set;
        /// a joker gives *. The prefix is followed by one letter per colour and the value. Example:
        /// a false joker of black 5 prints JS5, and a colour outside the four cases prints NA.
        /// </summary>
        public override string ToString()
        {
            var prefix = "";

            if (this.IsFalseJoker())
            {
                prefix = "J";
            }
            else if (this.IsJoker())
            {
                prefix = "*";
            }

            switch (this.color)
            {
                case Color.BLACK:
                    return prefix + "S" + this.value;
                case Color.RED:
                    return prefix + "K" + this.value;
                case Color.BLUE:
                    return prefix + "M" + this.value;
                case Color.ORANGE:
                    return prefix + "T" + this.value;
                default:
                    return "NA";
            }
        }
    }
}
