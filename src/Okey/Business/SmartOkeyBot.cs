/*
 * Chooses how to arrange an Okey hand. Play first counts duplicate tiles and, when there are at
 * least pairThreshold of them, returns a hand of pairs plus leftovers. Otherwise DoPlay
 * recursively takes each run or set from FindAllSeries, removes its tiles with Rest and repeats on
 * the remainder. It packs into a PlayContext each arrangement that reaches the full tile count.
 * The candidates are sorted with HandComparator and the first is returned. The player field, set
 * on each Play call, switches FindAllRuns into a mode that fits in the wild tile and adds split
 * and shortened runs.
 */
namespace Okey.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Okey.Business.util;

    public class SmartOkeyBot : IOkeyBot
    {
        /// <summary>
        /// Minimum number of pairs from FindPairs at which Play returns a pairs hand instead of
        /// searching for series; the default is 4.
        /// </summary>
        private int pairThreshold = 4;
        /// <summary>
        /// Copied from the argument at the start of each Play call and read by FindAllRuns.
        /// FindAllSeries or FindAllRuns called directly use the value from the last Play, or false
        /// before any.
        /// </summary>
        private bool player = false;

        public Hand Play(Tile joker, List<Tile> tiles, bool player)
        {
            this.player = player;
            var pairs = this.FindPairs(joker, tiles);
            if (pairs.Count() >= this.pairThreshold)
            {
                return this.PlayForPairs(tiles, pairs);
            }

            // Below the pair threshold, every arrangement of runs and sets is enumerated.
            var hands = this.FindAllPossibleHands(joker, tiles);
            // An empty result logs the wild tile and the whole rack; the method then goes on and
            // returns null below.
            if (hands.Count() == 0)
            {
                Log.info(joker.ToString());
                Log.info(tiles.ListTileToString());
            }

            var sortedHands = new List<Hand>(hands);

            // The comparator is given the wild tile, and after sorting, index 0 is the chosen
            // hand.
            var comparator = new HandComparator(joker);
            sortedHands.Sort(comparator);
            if (sortedHands.Count > 0)
            {
                return sortedHands[0];
            }

            // Reached only when no packed arrangement exists.
            return null;
        }

        /// <summary>
        /// Builds a hand whose pairs are the ones found and whose free tiles are every rack tile
        /// the hand does not already hold according to Hand.Contains.
        /// </summary>
        private Hand PlayForPairs(List<Tile> tiles, List<Pair> pairs)
        {
            var hand = new Hand();
            hand.GetPairs().AddRange(pairs);
            foreach (var tile in tiles)
            {
                if (!hand.Contains(tile))
                {
                    hand.GetFreeTiles().Add(tile);
                }
            }

            return hand;
        }

        /// <summary>
        /// Starts the recursion with an empty context and passes the rack size as the tile count a
        /// finished hand must reach. It returns every packed hand, which may be none.
        /// </summary>
        public List<Hand> FindAllPossibleHands(Tile joker, List<Tile> tiles)
        {
            var context = new PlayContext();
            this.DoPlay(context, joker, tiles, tiles.Count());

            return context.hands;
        }

        /// <summary>
        /// Depth-first search. Each call receives the tiles not yet placed, tries every series
        /// among them and recurses on what is left. When no series remains, the leftovers become
        /// free tiles, and the hand is packed only if its tile count equals numberOfTilesInAHand.
        /// </summary>
        private void DoPlay(PlayContext context, Tile joker, List<Tile> tiles, int numberOfTilesInAHand)
        {
            var seriesOfTiles = this.FindAllSeries(joker, tiles);
            if (seriesOfTiles.Count <= 0)
            {
                context.currentHand.SetFreeTiles(tiles);
                if (context.currentHand.NumberOfTiles() == numberOfTilesInAHand)
                {
                    context.packCurrentHand();
                }
            }
            else
            {
                foreach (var serie in seriesOfTiles)
                {
                    context.currentHand.AddSerie(serie);

                    // Rest removes one occurrence per series tile, so a duplicate in the rack
                    // stays available for later series.
                    var rest = Rest(tiles, serie);

                    this.DoPlay(context, joker, rest, numberOfTilesInAHand);
                    // Removes the last entry of the hand's series after the recursive call
                    // returns, pairing with AddSerie above so the next candidate builds on the
                    // same earlier series.
                    context.currentHand.GetSeries().RemoveLast();
                }
            }
        }

        /// <summary>
        /// Empty input gives no series, which is what ends the recursion in DoPlay.
        /// </summary>
        public List<List<Tile>> FindAllSeries(Tile joker, List<Tile> tiles)
        {
            if (tiles.Count <= 0)
            {
                return new List<List<Tile>>();
            }

            var sets = this.FindAllSets(joker, tiles);
            var runs = this.FindAllRuns(joker, tiles);

            // Runs come first in the returned list, so DoPlay tries them before sets.
            var list = new List<List<Tile>>(runs);

            foreach (var set in sets)
            {
                var setAsList = ToList(set);
                if (setAsList.Count() < 0)
                {
                    continue;
                }

                list.Add(setAsList);
            }

            return list;
        }

        /// <summary>
        /// Each further occurrence of a tile already seen makes one pair, using Tile equality,
        /// which includes colour, value and both flags. Example: three red 5s give two pairs, and
        /// four give three.
        /// </summary>
        public List<Pair> FindPairs(Tile joker, List<Tile> tiles)
        {
            var tileSet = new HashSet<Tile>();
            var pairs = new List<Pair>();

            foreach (var tile in tiles)
            {
                if (tileSet.Contains(tile))
                {
                    var pair = new Pair(tile, tile);
                    pairs.Add(pair);
                }
                else
                {
                    tileSet.Add(tile);
                }
            }

            return pairs;
        }

        /// <summary>
        /// Adds the wild tile to single-value sets; frequency is how many copies of the wild tile
        /// the rack holds. With one or two copies, the search is redone with a minimum of two
        /// tiles, two-tile sets get the wild tile added, and every three-tile set also yields a
        /// four-tile copy that includes it.
        /// </summary>
        private List<HashSet<Tile>> FindAllSets(Tile joker, List<Tile> tiles)
        {
            // When the rack holds no wild tile, or more than two, only these sets of three or more
            // are returned.
            var sets = this.FindAllSets(3, joker, tiles);
            var frequency = tiles.Frequency(joker);
            var jokerSets = new List<HashSet<Tile>>();

            if (frequency == 1)
            {
                sets = this.FindAllSets(2, joker, tiles);
                foreach (var set in sets)
                {
                    if (set.Count() == 2)
                    {
                        set.Add(joker);
                    }
                    else if (set.Count() == 3)
                    {
                        var copy = new HashSet<Tile>(set);
                        copy.Add(joker);
                        jokerSets.Add(copy);
                    }
                }
            }
            else if (frequency == 2)
            {
                sets = this.FindAllSets(2, joker, tiles);
                foreach (var set in sets)
                {
                    if (set.Count() == 2)
                    {
                        set.Add(joker);
                        set.Add(joker);
                    }
                    else if (set.Count() == 3)
                    {
                        var copy = new HashSet<Tile>(set);
                        copy.Add(joker);
                        jokerSets.Add(copy);
                    }
                }
            }

            // The extended four-tile copies are appended after the other sets, which stay in the
            // result.
            sets.AddRange(jokerSets);
            return sets;
        }

        /// <summary>
        /// For each value from 1 to 13, collects the rack tiles of that value into a set, where
        /// equal tiles count once, and drops the wild tile itself. Groups below minLength are
        /// skipped, and a group of four also adds its four three-tile subsets. Example: 7s in all
        /// four colours give five sets.
        /// </summary>
        private List<HashSet<Tile>> FindAllSets(int minLength, Tile joker, List<Tile> tiles)
        {
            var sets = new List<HashSet<Tile>>();
            for (var i = 1; i <= 13; i++)
            {
                HashSet<Tile> filtered = FilterByValue(i, tiles);
                filtered.Remove(joker);
                if (filtered.Count() < minLength)
                {
                    continue;
                }

                sets.Add(filtered);
                if (filtered.Count() == 4)
                {
                    foreach (var tile in filtered)
                    {
                        var copy = new HashSet<Tile>(filtered);
                        copy.Remove(tile);
                        sets.Add(copy);
                    }
                }
            }

            return sets;
        }

        /// <summary>
        /// Builds runs per colour by walking the tiles sorted by value and cutting at each gap.
        /// frequency is the budget of wild tiles for player-mode gap filling, and it is shared
        /// across all colours.
        /// </summary>
        public List<List<Tile>> FindAllRuns(Tile joker, List<Tile> tiles)
        {
            var listOfRuns = new List<List<Tile>>();

            var frequency = tiles.Frequency(joker);

            foreach (Color color in Enum.GetValues(typeof(Color)))
            {
                var tilesFilteredByColor = FilterByColor(color, tiles);
                if (this.player)
                {
                    // List.Remove takes out only the first equal copy of the wild tile.
                    if (tilesFilteredByColor.Contains(joker))
                        tilesFilteredByColor.Remove(joker);
                }

                tilesFilteredByColor = tilesFilteredByColor.OrderBy(p => p.GetValue()).ToList();

                if (tilesFilteredByColor.Count > 0 && tilesFilteredByColor.Where(p => p.value == 13).Count() > 0 && tilesFilteredByColor.Where(p => p.value == 1).Count() > 0)
                {
                    // When both 13 and 1 are present, one 1 moves to the end so it can follow 13.
                    // Example: red 1, 12, 13 becomes 12, 13, 1.
                    Tile tileOne = tilesFilteredByColor.Where(p => p.value == 1).FirstOrDefault();
                    tilesFilteredByColor.Remove(tileOne);
                    tilesFilteredByColor.Add(tileOne);
                }

                var partialRun = new List<Tile>();

                for (var index = 0; index < tilesFilteredByColor.Count(); index++)
                {
                    var current = tilesFilteredByColor[index];

                    if (partialRun.Count <= 0)
                    {
                        partialRun.Add(current);
                    }
                    else
                    {
                        var last = partialRun[partialRun.Count() - 1];

                        if (this.player)
                        {
                            // In player mode the wild tile follows the last tile of the colour when
                            // it comes next, or fills a one-value gap between the previous tile and
                            // the current one; one use of it is spent.
                            if ((last.GetValue() + 1 == current.GetValue()
                                 || last.GetValue() == 13 && current.GetValue() == 1) && frequency > 0 && index == tilesFilteredByColor.Count() - 1)
                            {
                                partialRun.Add(current);
                                partialRun.Add(joker);
                                frequency--;

                                continue;
                            }
                            else if ((last.GetValue() + 2 == current.GetValue()
                                      || last.GetValue() == 12 && current.GetValue() == 1) && frequency > 0)
                            {
                                // Example: last 5 and current 7 give 5, wild, 7; last 12 and
                                // current 1 give 12, wild, 1.
                                partialRun.Add(joker);
                                partialRun.Add(current);
                                frequency--;

                                continue;
                            }
                        }

                        // A repeated tile is moved to the end of the list, and index steps back so
                        // the tile that slid into this slot is examined next. Example: 3, 4, 4, 5
                        // becomes 3, 4, 5, 4, giving run 3-4-5 and then a leftover 4.
                        if (last.Equals(current) && index < tilesFilteredByColor.Count() - 1)
                        {
                            tilesFilteredByColor.Remove(current);
                            tilesFilteredByColor.Add(current);
                            index--;
                        }
                        else if (last.GetValue() + 1 == current.GetValue()
                                 || last.GetValue() == 13 && current.GetValue() == 1)
                        {
                            // A run whose second-to-last tile is 13 has already wrapped to 1 and
                            // is not extended; current is skipped without closing the run.
                            if (partialRun.Count() >= 2)
                            {
                                var beforeLast = partialRun[partialRun.Count() - 2];
                                if (beforeLast.GetValue() == 13)
                                {
                                    continue;
                                }
                            }

                            partialRun.Add(current);
                        }
                        else
                        {
                            // A gap closes the run. Only runs of three or more are kept, and they
                            // are stored as a copy because partialRun is reused.
                            if (partialRun.Count() >= 3)
                            {
                                listOfRuns.Add(CopyTileList(partialRun));
                            }

                            partialRun.Clear();
                            partialRun.Add(current);
                        }
                    }
                }

                // Flushes the run still open when this colour's tiles end.
                if (partialRun.Count() >= 3)
                {
                    listOfRuns.Add(CopyTileList(partialRun));
                }

                partialRun.Clear();
            }

            // Player mode adds split variants, then replaces every run of four or more with all of
            // its contiguous pieces of three or more tiles.
            if (this.player)
            {
                this.SplitRuns(listOfRuns, tiles);

                var all = new List<List<Tile>>();
                foreach (var run in listOfRuns)
                {
                    var explodedRuns = this.ExplodeRun(run);

                    all.AddRange(explodedRuns);
                }

                return all;
            }

            return listOfRuns;
        }

        /// <summary>
        /// Runs shorter than four are returned unchanged. Otherwise every slice from i to j
        /// inclusive with at least three tiles is listed, the full run included. Example: a run of
        /// four gives slices 0-2, 0-3 and 1-3.
        /// </summary>
        private List<List<Tile>> ExplodeRun(List<Tile> run)
        {
            var list = new List<List<Tile>>();
            if (run.Count() < 4)
            {
                list.Add(run);
                return list;
            }

            var size = run.Count();
            for (var i = 0; i < size - 2; i++)
            {
                for (var j = 2; j < size; j++)
                {
                    if (j > i && j - i >= 2)
                    {
                        var sublist = SubList(run, i, j);
                        list.Add(sublist);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// For runs of five or more, each tile at positions 2 to size-3 whose rack count is exactly
        /// two splits the run into two runs that each hold one copy of it, and both halves keep at
        /// least three tiles. Example: 3-4-5-6-7 with two 5s in the rack adds 3-4-5 and 5-6-7. New
        /// runs are appended after the loop because orderedSeries is being enumerated.
        /// </summary>
        private void SplitRuns(List<List<Tile>> orderedSeries, List<Tile> originalList)
        {
            var toBeAdded = new List<List<Tile>>();

            foreach (var series in orderedSeries)
            {
                if (series.Count() < 5)
                {
                    continue;
                }

                var size = series.Count();
                for (var i = 2; i <= size - 3; i++)
                {
                    var current = series[i];
                    var found = originalList.Frequency(current);

                    if (found == 2)
                    {
                        var newSeries1 = SubList(series, 0, i);
                        var newSeries2 = SubList(series, i + 1, series.Count() - 1);
                        newSeries2.Insert(0, current);
                        toBeAdded.Add(newSeries1);
                        toBeAdded.Add(newSeries2);
                    }
                }
            }

            orderedSeries.AddRange(toBeAdded);
        }

        /// <summary>
        /// Both bounds are inclusive, and end must be below list.Count or the indexer throws.
        /// Example: start 1 and end 3 copy three items.
        /// </summary>
        public static List<Tile> SubList(List<Tile> list, int start, int end)
        {
            var newList = new List<Tile>();

            for (var i = start; i <= end; i++)
            {
                newList.Add(list[i]);
            }

            return newList;
        }

        /// <summary>
        /// Returns a set, so equal tiles collapse into one entry.
        /// </summary>
        public static HashSet<Tile> FilterByValue(int value, List<Tile> tiles)
        {
            var tileList = new HashSet<Tile>();
            foreach (var tile in tiles)
            {
                if (tile.GetValue() == value)
                {
                    tileList.Add(tile);
                }
            }

            return tileList;
        }

        /// <summary>
        /// Keeps duplicates in their input order.
        /// </summary>
        public static List<Tile> FilterByColor(Color color, List<Tile> tiles)
        {
            var tileList = new List<Tile>();
            foreach (var tile in tiles)
            {
                if (tile.GetColor() == color)
                {
                    tileList.Add(tile);
                }
            }

            return tileList;
        }

        private static List<Tile> CopyTileList(List<Tile> l)
        {
            var copy = new List<Tile>();
            foreach (var tile in l)
            {
                copy.Add(tile);
            }

            return copy;
        }

        /// <summary>
        /// Null or empty input gives an empty list. Otherwise the tiles are sorted by value, and
        /// when a 13 and a 1 are both present, one 1 moves to the end as in FindAllRuns.
        /// </summary>
        public static List<Tile> ToList(HashSet<Tile> set)
        {
            if (set == null || set.Count() == 0)
            {
                return new List<Tile>();
            }

            var copy = new List<Tile>();
            foreach (var tile in set)
            {
                copy.Add(tile);
            }

            copy = copy.OrderBy(p => p.GetValue()).ToList();

            if (copy.Count > 0 && copy.Where(p => p.value == 13).Count() > 0 && copy.Where(p => p.value == 1).Count() > 0)
            {
                Tile tileOne = copy.Where(p => p.value == 1).FirstOrDefault();
                copy.Remove(tileOne);
                copy.Add(tileOne);
            }

            return copy;
        }

        /// <summary>
        /// List.Remove drops only the first equal tile, so each series tile consumes one copy, and
        /// tiles not found are ignored. Example: a rack with two blue 9s minus a series holding one
        /// blue 9 keeps one.
        /// </summary>
        public static List<Tile> Rest(List<Tile> tiles, List<Tile> serie)
        {
            var copy = new List<Tile>();
            foreach (var tile in tiles)
            {
                copy.Add(tile);
            }

            foreach (var tile in serie)
            {
                copy.Remove(tile);
            }

            return copy;
        }

        public int GetPairThreshold()
        {
            return this.pairThreshold;
        }

        /// <summary>
        /// Play compares the pair count with this value; 0 or less makes every call take the pairs
        /// branch.
        /// </summary>
        public void SetPairThreshold(int pairThreshold)
        {
            this.pairThreshold = pairThreshold;
        }
    }
}
