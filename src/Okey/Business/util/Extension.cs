/*
 * Collects list helpers (counting, in-place shuffle, linked-list append), tile naming and
 * formatting, and random picks that all draw from one static Random.
 */
namespace Okey.Business.util
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class Extension
    {
        /// <summary>
        /// Counts items that match by Equals, so for tiles the flags matter.
        /// </summary>
        public static int Frequency<T>(this List<T> list, T item)
        {
            return list.Where(t => t.Equals(item)).Count();
        }

        /// <summary>
        /// Shared by Shuffle, RandomEnumValue and RandomSprite.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// In-place Fisher–Yates shuffle: position i swaps with a random index from i to n-1, since
        /// NextDouble stays below 1 and r never reaches n. It returns the same list instance.
        /// </summary>
        public static List<T> Shuffle<T>(this List<T> list)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                int r = i + (int) (_random.NextDouble() * (n - i));
                T t = list[r];
                list[r] = list[i];
                list[i] = t;
            }

            return list;
        }

        public static void AddRange<T>(this LinkedList<T> source, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                source.AddLast(item);
            }
        }

        /// <summary>
        /// Plain tiles give a colour prefix plus the value, so black 7 gives s_7. Any tile with the
        /// joker flag gives joker, and a remaining false joker gives j.
        /// </summary>
        public static string GetTileName(this Tile tile)
        {
            var tileName = "";

            if (!tile.IsFalseJoker() && !tile.IsJoker())
            {
                if (tile.GetColor() == Business.Color.BLACK)
                    tileName = "s_";
                if (tile.GetColor() == Business.Color.BLUE)
                    tileName = "m_";
                if (tile.GetColor() == Business.Color.ORANGE)
                    tileName = "t_";
                if (tile.GetColor() == Business.Color.RED)
                    tileName = "k_";

                tileName += tile.GetValue();
            }
            else if (tile.IsJoker())
            {
                tileName = "joker";
            }
            else
            {
                tileName = "j";
            }

            return tileName;
        }

        public static string ListTileToString(this List<Tile> tiles)
        {
            var str = "";
            foreach (var tile in tiles)
            {
                str += "[" + tile + "]";
            }

            return str;
        }

        /// <summary>
        /// Orders the enum values by random keys and takes the first; an enum with no members
        /// yields default(T).
        /// </summary>
        public static T RandomEnumValue<T>()
        {
            return Enum.GetValues(typeof(T))
                .Cast<T>()
                .OrderBy(x => _random.Next())
                .FirstOrDefault();
        }

        /// <summary>
        /// An empty array yields null.
        /// </summary>
        public static UnityEngine.Sprite RandomSprite(this UnityEngine.Sprite[] sprites)
        {
            return sprites
                .OrderBy(x => _random.Next())
                .FirstOrDefault();
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer and sends halves to the even one, so 2.5
        /// gives "2" and 3.5 gives "4".
        /// </summary>
        public static string ToIntString(this float floatValue)
        {
            return Convert.ToInt32(floatValue).ToString();
        }
    }
}
