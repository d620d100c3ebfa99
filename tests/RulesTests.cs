/*
 * Tests for the Okey.Business rules: dealing, the turn checks on drawing and discarding, how the
 * okey and fake okey follow the face-up tile, how SmartOkeyBot arranges a rack, how HandComparator
 * orders hands, Hand.IsFinished, one PlayerAI simulated turn and Log's level filter. K, S, M and T
 * build plain tiles of one color each, and TableTests imports them with using static. Parallel
 * test runs are off for the whole assembly because tests change process-wide state such as
 * Console.Out and Log.level, and the screen tests share PlayerPrefs and the loaded level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Okey.Business;
using Okey.Business.simulation;
using Okey.Business.util;
using Xunit;
using Color = Okey.Business.Color;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    /// <summary>
    /// Each builder makes a plain tile of the given value in one color: K red, S black, M blue, T
    /// orange.
    /// </summary>
    public static Tile K(int value) => new Tile(value, Color.RED);
    public static Tile S(int value) => new Tile(value, Color.BLACK);
    public static Tile M(int value) => new Tile(value, Color.BLUE);
    public static Tile T(int value) => new Tile(value, Color.ORANGE);

    [Fact]
    public void DealGivesEachSeatFourteenAndTheFirstFifteen()
    {
        // 15 + 14 × 3 = 57 tiles are dealt and 48 stay in the center, 105 in all, the same size
        // ShuffleTiles gives. Seat 0 holds the extra tile, so it opens the game by discarding.
        GameState state = new GameState();
        Assert.Equal(new[] { 15, 14, 14, 14 }, state.GetPlayerTiles().Select(rack => rack.Count));
        Assert.Equal(48, state.GetTilesCount());
        Assert.Equal(0, state.GetTurn());
        List<Tile> all = state.GetPlayerTiles().SelectMany(rack => rack).Concat(state.GetTiles()).ToList();
        Assert.Equal(2, all.Frequency(state.GetJoker()));
        Assert.Equal(2, all.Frequency(state.GetFalseJoker()));
        state.CheckValid();
    }

    [Fact]
    public void DrawAndDiscardRefuseWhatTheSeatCannotDo()
    {
        GameState state = new GameState();
        List<Tile> rack = state.GetPlayerTiles()[0];
        Tile unowned = state.GetTiles().First(t => !rack.Contains(t));
        // A tile from the center is not in seat 0's rack, so the discard throws and leaves both
        // the turn and the rack unchanged.
        Assert.Throws<Exception>(() => state.DiscardTile(0, unowned));
        Assert.Equal(0, state.GetTurn());
        Assert.Equal(15, rack.Count);

        Tile first = rack[0];
        state.DiscardTile(0, first);
        Assert.Equal(1, state.GetTurn());
        // Only seat 1, the next seat, may take seat 0's discard. Taking it empties seat 0's pile,
        // so a second take throws.
        Assert.Throws<Exception>(() => state.DrawFromDiscardedTiles(2));
        Assert.Equal(first, state.DrawFromDiscardedTiles(1));
        Assert.Empty(state.GetDiscardedTiles()[0]);
        Assert.Equal(15, state.GetPlayerTiles()[1].Count);
        Assert.Throws<Exception>(() => state.DrawFromDiscardedTiles(1));

        state.DrawFromCenterTiles(1);
        // Seat 1 now holds 16 tiles after two draws, which CheckValid rejects.
        Assert.Throws<Exception>(() => state.CheckValid());
        state.GetTiles().Clear();
        Assert.Null(state.TopCenterTile());
        // With the center empty TopCenterTile gives null, and drawing for seat 2 throws.
        Assert.Throws<Exception>(() => state.DrawFromCenterTiles(2));
    }

    [Fact]
    public void TheTileUnderTheTopDiscardIsForTheOtherSeats()
    {
        GameState state = new GameState();
        List<Tile> rack = state.GetPlayerTiles()[0];
        Tile first = rack[0];
        state.DiscardTile(0, first);
        // With one tile in seat 0's pile there is nothing under the top, so the tile offered to
        // the others is null.
        Assert.Null(state.TopDiscardedTileForPlayer(0));
        Tile second = rack[0];
        state.DiscardTile(0, second);
        Assert.Equal(second, state.TopDiscardedTileOfPlayer(0));
        Assert.Equal(first, state.TopDiscardedTileForPlayer(0));
    }

    [Fact]
    public void OkeyAndFakeOkeyFollowTheFaceUpTileAndWrapAfterThirteen()
    {
        // A blue 13 face up wraps to blue 1 for both the okey and the fake okey. The 105-tile set
        // holds this face-up tile once, two of each kind of joker, and no plain blue 1.
        Tile faceUp = M(13);
        Assert.Equal(Tile.Joker(1, Color.BLUE), Tile.JokerFromFaceUpTile(faceUp));
        Assert.Equal(Tile.FalseJoker(1, Color.BLUE), Tile.FalseJokerFromFaceUpTile(faceUp));
        List<Tile> set = GameState.ShuffleTiles(faceUp);
        Assert.Equal(105, set.Count);
        Assert.Equal(1, set.Frequency(faceUp));
        Assert.Equal(2, set.Frequency(Tile.Joker(1, Color.BLUE)));
        Assert.Equal(2, set.Frequency(Tile.FalseJoker(1, Color.BLUE)));
        Assert.Equal(0, set.Frequency(M(1)));
    }

    [Fact]
    public void BotPlaysPairsFromFourPairsAndSeriesOtherwise()
    {
        Tile joker = Tile.Joker(9, Color.ORANGE);
        List<Tile> rack = new List<Tile> { K(1), K(1), S(3), S(3), M(5), M(5), T(7), T(7), K(10), S(12), M(2) };
        // Four pairs go into pairs, and the three unmatched tiles stay free in rack order.
        Hand pairs = new SmartOkeyBot().Play(joker, rack, false);
        Assert.Equal(4, pairs.GetPairs().Count);
        Assert.Empty(pairs.GetSeries());
        Assert.Equal(new[] { K(10), S(12), M(2) }, pairs.GetFreeTiles());

        rack = new List<Tile> { K(1), K(1), S(3), S(3), M(5), M(5), K(6), K(7), K(8) };
        // With only three pairs, the bot plays the red 6-7-8 run instead and leaves all six paired
        // tiles free.
        Hand series = new SmartOkeyBot().Play(joker, rack, false);
        Assert.Empty(series.GetPairs());
        Assert.Equal(new[] { K(6), K(7), K(8) }, series.GetSeries().Single());
        Assert.Equal(6, series.GetFreeTiles().Count);
    }

    [Fact]
    public void BotRunsWrapFromThirteenToOneAndTheOkeyFillsAGap()
    {
        Tile joker = Tile.Joker(7, Color.BLACK);
        // Red 12, 13 and 1 form a run that wraps past 13. The lone black 4 forms nothing.
        List<List<Tile>> runs = new SmartOkeyBot().FindAllRuns(joker, new List<Tile> { K(1), K(12), K(13), S(4) });
        Assert.Equal(new[] { K(12), K(13), K(1) }, runs.Single());

        Hand hand = new SmartOkeyBot().Play(joker, new List<Tile> { K(3), K(5), joker }, true);
        // The okey takes the missing 4 between red 3 and 5, so no tile is left free.
        Assert.Equal(new[] { K(3), joker, K(5) }, hand.GetSeries().Single());
        Assert.Empty(hand.GetFreeTiles());

        hand = new SmartOkeyBot().Play(joker, new List<Tile> { K(3), K(4), K(6), joker }, true);
        Assert.Equal(new[] { K(3), K(4), joker, K(6) }, hand.GetSeries().Single());
        hand = new SmartOkeyBot().Play(joker, new List<Tile> { K(3), K(4), K(5), joker }, true);
        // With no gap to fill, the okey goes at the end of the run.
        Assert.Equal(new[] { K(3), K(4), K(5), joker }, hand.GetSeries().Single());
    }

    [Fact]
    public void BotArrangementHoldsExactlyTheRacksTiles()
    {
        Tile okey = Tile.JokerFromFaceUpTile(M(5));
        List<Tile> rack = new List<Tile> { okey, K(9), M(4), S(10), S(11), S(4), S(9), S(9), T(1), T(4), T(5), T(6), T(7), T(8), T(9) };
        Hand hand = new SmartOkeyBot().Play(okey, rack, false);
        // Series tiles, both tiles of each pair and the free tiles are compared with the rack as
        // sorted strings, so no tile may be lost or counted twice.
        List<Tile> held = hand.GetSeries().SelectMany(serie => serie)
            .Concat(hand.GetPairs().SelectMany(pair => new[] { pair.getTile1(), pair.getTile2() }))
            .Concat(hand.GetFreeTiles()).ToList();
        Assert.Equal(rack.OrderBy(t => t.ToString()), held.OrderBy(t => t.ToString()));
    }

    /// <summary>
    /// Builds a hand that holds only free tiles, so the comparator is tested on free-tile count and
    /// okeys alone.
    /// </summary>
    private static Hand Free(params Tile[] tiles)
    {
        Hand hand = new Hand();
        hand.GetFreeTiles().AddRange(tiles);
        return hand;
    }

    [Fact]
    public void ComparatorPutsFewerFreeTilesThenMoreOkeysFirst()
    {
        Tile joker = Tile.Joker(7, Color.BLACK);
        HandComparator comparator = new HandComparator(joker);
        Assert.Equal(-1, comparator.Compare(Free(K(1)), Free(K(1), K(2))));
        Assert.Equal(1, comparator.Compare(Free(K(1), K(2)), Free(K(1))));
        Assert.Equal(-1, comparator.Compare(Free(joker), Free(K(1))));
        Assert.Equal(1, comparator.Compare(Free(K(1)), Free(joker)));
        // Equal counts and no okey give 0 whatever the tile values.
        Assert.Equal(0, comparator.Compare(Free(K(2)), Free(K(1))));
    }

    [Fact]
    public void HandIsFinishedWithFifteenTilesAndOneFree()
    {
        Hand hand = Free(T(13));
        hand.AddSerie(new List<Tile> { K(1), K(2), K(3), K(4) });
        hand.AddSerie(new List<Tile> { S(5), S(6), S(7), S(8) });
        hand.GetPairs().AddLast(new Pair(M(1), M(1)));
        hand.GetPairs().AddLast(new Pair(M(2), M(2)));
        // Two 4-series, two pairs and one free tile hold only 13 tiles.
        Assert.False(hand.IsFinished());
        hand.GetPairs().AddLast(new Pair(M(3), M(3)));
        // Adding a third pair makes 15 tiles with one free, which counts as finished.
        Assert.True(hand.IsFinished());
        hand.GetPairs().RemoveLast();
        hand.GetFreeTiles().AddRange(new[] { M(3), M(4) });
        Assert.Equal(15, hand.NumberOfTiles());
        // Swapping the third pair for two free tiles keeps 15 tiles but leaves three free, so the
        // hand is not finished.
        Assert.False(hand.IsFinished());
    }

    [Fact]
    public void SeatTakesThePreviousDiscardWhenTheCenterIsEmpty()
    {
        GameState state = new GameState();
        state.DiscardTile(0, state.GetPlayerTiles()[0][0]);
        state.GetTiles().Clear();
        // Seat 1 plays on a GameState where the center is empty and only seat 0's discard can be
        // taken.
        PlayerAI ai = new UnityEngine.GameObject("Seat").AddComponent<PlayerAI>();
        ai.index = 1;
        try
        {
            // Either the taken tile does not finish seat 1's hand, and it discards to 14 and
            // passes the turn to 2, or it finishes the hand and PlayerAI throws
            // GameFinishedException carrying that hand.
            ai.PlaySimulation(state);
            Assert.Equal(14, state.GetPlayerTiles()[1].Count);
            Assert.Equal(2, state.GetTurn());
        }
        catch (GameFinishedException finished)
        {
            Assert.True(finished.getHand().IsFinished());
        }
        // In both outcomes seat 1 has taken seat 0's only discard.
        Assert.Empty(state.GetDiscardedTiles()[0]);
        Assert.Equal(14, state.GetPlayerTiles()[0].Count);
    }

    [Fact]
    public void LogWritesOnlyAtOrAboveItsLevel()
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            // At INFO, debug is dropped. At ERROR, warn is dropped too, so only b, c and e are
            // written.
            Log.level = Log.Level.INFO;
            Log.debug("a");
            Log.info("b");
            Log.warn("c");
            Log.level = Log.Level.ERROR;
            Log.warn("d");
            Log.error("e");
        }
        finally
        {
            // Level and console are reset so the tests that follow still see their own output.
            Log.level = Log.Level.DEBUG;
            Console.SetOut(console);
        }
        Assert.Equal(new[] { "INFO  : b", "WARN  : c", "ERROR  : e" }, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }
}
