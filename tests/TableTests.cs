/*
 * Tests that play the table screen built by TableBuilder.Build, with Table sitting the player down
 * and dragging tiles through Host.Drag. They cover paying the stake, moving tiles between bar
 * slots, drawing from the pile or the previous seat's discard, the three AI seats playing timed
 * turns, finishing on the pile with the win or lose screen, and the turn timer. Game, its
 * gameState and PlayerPrefs are checked together, so the screen must stay in step with the rules
 * state after every drag. Time moves only through Host.Run, and AiRound is one full round of the
 * three seats: 3 × (2 + 2) + 1 = 13 s, plus 0.1 s margin.
 */
using System.Collections.Generic;
using System.Linq;
using Okey.Business;
using Okey.Business.util;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static RulesTests;

public class TableTests
{
    // Each seat waits 2 s before its move and 2 s after it; the last discard lands 1 s later.
    private const float AiRound = 13.1f;

    [Fact]
    public void SittingDownTakesTheStakeOrRefusesWithTooLittleCash()
    {
        // Room 1 refuses 499 with a message and takes nothing.
        Game game = Table.Sit(1, 499);
        Assert.True(game.messageBox.activeSelf);
        Assert.Equal("Bu masaya oturmak için paranız yetmiyor.", game.txtMessageBox.text);
        Assert.Equal(499, PlayerProfile.PlayerCash);

        game = Table.Sit(1, 500);
        Assert.False(game.messageBox.activeSelf);
        // 500 is taken whole, so room 1's stake is 500.
        Assert.Equal(0, PlayerProfile.PlayerCash);
        Assert.Equal(game.gameState.GetPlayerTiles()[0].Select(t => t.ToString()).OrderBy(t => t),
            Table.BarTiles(game).Select(tile => Table.Of(tile).ToString()).OrderBy(t => t));
        // The face-up tile appears on the board as a tile, and its sprite is named by GetTileName.
        Assert.Equal(game.gameState.GetFaceUpTile(), Table.Of(game.gostergeObject));
        Assert.Equal(game.gameState.GetFaceUpTile().GetTileName(), game.gostergeObject.GetComponent<Image>().sprite.name);
        ResourceLoader names = game.GetComponent<ResourceLoader>();
        Assert.All(game.players, ai =>
        {
            Assert.Contains(ai.myName.text, names.manNames.Concat(names.womanNames));
            // Each seat's money reads from $1000 to $3900 in hundreds.
            Assert.Matches(@"^\$[1-3][0-9]00$", ai.myMoney.text);
            Assert.NotNull(ai.myImage.sprite);
        });
    }

    [Fact]
    public void DraggingABarTileOntoAnEmptyBarSlotMovesIt()
    {
        Game game = Table.Sit(0, 100);
        GameObject tile = Table.BarTiles(game)[0];
        Transform from = tile.transform.parent;
        GameObject slot = Table.EmptySlot(game);
        Host.Drag(tile, slot);
        Assert.Equal(slot.transform, tile.transform.parent);
        Assert.Equal(0, from.childCount);
        Assert.True(slot.GetComponent<GridLayoutGroup>().enabled);
        Assert.True(tile.GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal(15, game.player.myTiles.Count);
        // Moving within the bar neither draws nor discards, so the rack stays at 15 and the turn
        // at 0.
        Assert.Equal(0, game.gameState.GetTurn());

        // A drop on nothing leaves the tile where it was, with raycasts and scale restored.
        Host.Drag(tile, null);
        Assert.Equal(slot.transform, tile.transform.parent);
        Assert.True(tile.GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal(1f, tile.transform.localScale.x);
    }

    [Fact]
    public void DiscardingByDragLetsTheThreeSeatsPlayAndGivesTheTurnBack()
    {
        Game game = Table.Sit(0, 100);
        GameObject tile = Table.Discard(game);
        Assert.Equal(game.player.myDiscardSlot.transform, tile.transform.parent);
        Assert.Equal(Table.Of(tile), game.gameState.TopDiscardedTileOfPlayer(0));
        Assert.Equal(14, game.player.myTiles.Count);
        // The dragged tile becomes seat 0's top discard, and the turn passes to seat 1.
        Assert.Equal(1, game.gameState.GetTurn());
        game.gameState.DrawFromCenterTiles(1);
        Host.Run(1f);
        // The timer is off while the AI seats play.
        Assert.False(game.timerEnabled);
        Host.Run(4.5f);
        Assert.Equal(game.gameState.TopDiscardedTileOfPlayer(1), Table.Of(game.players[0].myDiscardSlot.transform.GetChild(0).gameObject));

        Host.Run(AiRound - 5.5f);
        // After one full round the turn is back to 0, with four moves made: the player's and three
        // from the AI seats.
        Assert.Equal(0, game.gameState.GetTurn());
        Assert.Equal(4, game.numMoves);
        Assert.All(game.gameState.GetPlayerTiles(), rack => Assert.Equal(14, rack.Count));
        Assert.True(game.timerEnabled);
        Assert.True(game.timerObject.activeSelf);
        // Seat 3's top discard appears in the player's get slot.
        Assert.Equal(Table.Of(game.player.myGetSlot.transform.GetChild(0).gameObject), game.gameState.TopDiscardedTileOfPlayer(3));
    }

    [Fact]
    public void DrawingByDragTakesThePileTileOrThePreviousDiscard()
    {
        Game game = Table.Sit(0, 100);
        Table.Discard(game);
        Host.Run(AiRound);

        GameObject tile = Table.BarTiles(game)[0];
        Transform from = tile.transform.parent;
        Host.Drag(tile, Table.Pile(game));
        // Before drawing, a bar tile dropped on the pile is refused with the draw prompt and goes
        // back to its slot.
        Assert.Equal("Lütfen Bir Taş Çekin", game.txtMessage.text);
        Assert.Equal(from, tile.transform.parent);
        Transform discardSlot = game.player.myDiscardSlot.transform;
        // A tile is placed in the discard slot if it is empty, so the pile has something to be
        // dropped on.
        if (discardSlot.childCount == 0)
            game.GetTileGameObject(K(1), discardSlot);
        Host.Drag(Table.Pile(game), discardSlot.GetChild(0).gameObject);
        Assert.Equal("Lütfen Bir Taş Çekin", game.txtMessage.text);
        // The pile tile shows with alpha 0.
        Assert.Equal(0, Table.Pile(game).GetComponent<Image>().color.a);
        Object.Destroy(discardSlot.GetChild(0).gameObject);
        // A discard before drawing is refused too, leaving 14 tiles and turn 0.
        Host.Drag(tile, discardSlot.gameObject);
        Assert.Equal(from, tile.transform.parent);
        Assert.Equal(14, game.player.myTiles.Count);
        Assert.Equal(0, game.gameState.GetTurn());

        int center = game.gameState.GetTilesCount();
        GameObject slot = Table.EmptySlot(game);
        Host.Drag(Table.Pile(game), slot);
        // Dropping the pile on an empty bar slot draws one center tile, which becomes the rack's
        // last tile and lies in that slot.
        Assert.Equal(center - 1, game.gameState.GetTilesCount());
        Assert.Equal(15, game.player.myTiles.Count);
        Assert.Equal(game.player.myTiles.Last(), Table.Of(slot.transform.GetChild(0).gameObject));
        Assert.Equal(0, Table.Pile(game).GetComponent<Image>().color.a);

        Table.Discard(game);
        Host.Run(AiRound);
        int pile = game.gameState.GetDiscardedTiles()[3].Count;
        GameObject discard = game.player.myGetSlot.transform.GetChild(0).gameObject;
        slot = Table.EmptySlot(game);
        Host.Drag(discard, slot);
        Assert.Equal(slot.transform, discard.transform.parent);
        // Taking seat 3's discard from the get slot removes it from seat 3's pile and adds it to
        // the rack.
        Assert.Equal(pile - 1, game.gameState.GetDiscardedTiles()[3].Count);
        Assert.Equal(Table.Of(discard), game.player.myTiles.Last());
        Assert.Equal(15, game.player.myTiles.Count);
    }

    // Lays the tiles into the bar slots in order, a null leaving a slot empty.
    private static void Lay(Game game, params Tile[] tiles)
    {
        // Clears the bar before laying the new tiles.
        Table.BarTiles(game).ForEach(Object.Destroy);
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] != null)
                game.GetTileGameObject(tiles[i], game.player.playerSlots[i].transform);
        }
    }

    private static GameObject Finish(Game game, Tile broken, Tile last)
    {
        // Bar: red 1-2-3 plus broken, black 5-6-7, blue 9-10-11 and orange 1-2-3-4, with empty
        // slots between groups. The last tile goes in slot 19 and is dragged onto the pile to
        // finish.
        Lay(game, K(1), K(2), K(3), broken, null, S(5), S(6), S(7), null, M(9), M(10), M(11), null, null,
            T(1), T(2), T(3), T(4), null, last);
        GameObject tile = game.player.playerSlots[19].transform.GetChild(0).gameObject;
        Host.Drag(tile, Table.Pile(game));
        return tile;
    }

    [Fact]
    public void FinishingOnThePileNeedsAWinningBarAndPaysTheRoom()
    {
        Game game = Table.Sit(0, 1000);
        GameObject tile = Finish(game, K(5), S(13));
        // A red 5 breaks the red run, so finishing is refused with a message and the tile returns
        // to slot 19.
        Assert.Equal("Hatalı Taş Dizimi", game.txtMessage.text);
        Assert.Equal(game.player.playerSlots[19].transform, tile.transform.parent);
        Assert.False(game.winScreen.activeSelf);

        tile = Finish(game, K(4), S(13));
        Assert.False(tile.activeSelf);
        Assert.True(game.winScreen.activeSelf);
        // 1300 = 1000 − 100 + 400, matching the "$400" and "4 Katı" shown.
        Assert.Equal(1300, PlayerProfile.PlayerCash);
        GameWinLoseScreen screen = game.winScreen.GetComponent<GameWinLoseScreen>();
        Assert.Equal("Misafir", screen.txtPlayerName.text);
        Assert.Equal("4 Katı", screen.txtRate.text);
        Assert.Equal("$1300", screen.txtTotalCash.text);
        Host.Run(8.1f);
        Assert.Equal("$400", screen.txtWinLoseCash.text);
        Assert.True(screen.btnClose.activeSelf);

        game = Table.Sit(1, 1000);
        Finish(game, K(4), game.joker);
        // In room 1 finishing with the okey doubles: 1000 − 500 + 4 × 500 × 2 = 4500, matching
        // "$2000 x 2".
        Assert.Equal(4500, PlayerProfile.PlayerCash);
        screen = game.winScreen.GetComponent<GameWinLoseScreen>();
        Assert.Equal("4 Katı x 2", screen.txtRate.text);
        Host.Run(2.1f);
        Assert.Equal("$2000 x 2", screen.txtWinLoseCash.text);
        Assert.True(screen.btnClose.activeSelf);
    }

    [Fact]
    public void ASeatsWinOpensTheLoseScreenAndAnEmptyPileEndsTheGame()
    {
        Game game = Table.Sit(0, 100);
        Table.Discard(game);
        List<Tile> rack = game.gameState.GetPlayerTiles()[1];
        rack.Clear();
        // Seat 1's rack is set to a finished hand: the winning bar with black 13 left over.
        rack.AddRange(new[] { K(1), K(2), K(3), K(4), S(5), S(6), S(7), M(9), M(10), M(11), T(1), T(2), T(3), T(4), S(13) });
        Host.Run(4.1f);
        GameWinLoseScreen screen = game.loseScreen.GetComponent<GameWinLoseScreen>();
        Assert.True(game.loseScreen.activeSelf);
        // The lose screen names seat 1, whose name is players[0].
        Assert.Equal(game.players[0].myName.text, screen.txtPlayerName.text);
        Assert.Equal("4 Katı", screen.txtRate.text);
        Assert.Equal(1, game.gameFinished);
        Host.Run(AiRound);
        Assert.Equal("$100", screen.txtWinLoseCash.text);
        Assert.True(screen.btnClose.activeSelf);
        // Play stops at seat 1's win, so the turn stays 1.
        Assert.Equal(1, game.gameState.GetTurn());

        game = Table.Sit(0, 100);
        Table.Discard(game);
        // With the center empty, seat 1 can only take seat 0's discard.
        game.gameState.GetTiles().Clear();
        Host.Run(AiRound);
        Assert.True(game.messageBox.activeSelf);
        Assert.Equal("Taş kalmadı.", game.txtMessageBox.text);
        Assert.Equal(1, game.noMoreTiles);
        Assert.Empty(game.gameState.GetDiscardedTiles()[0]);
        // The message box reports that no tiles remain, after seat 1 has taken the discard and
        // passed the turn to 2.
        Assert.Equal(2, game.gameState.GetTurn());
    }

    [Fact]
    public void TheTimerRemindsAfterTenSecondsAndPlaysTheTurnWhenItRunsOut()
    {
        Game game = Table.Sit(3, 10000);
        Host.Run(9.9f);
        // No reminder shows before 10 s.
        Assert.Equal("", game.txtMessage.text);
        Host.Run(0.2f);
        Assert.True(game.txtMessageBack.activeSelf);
        Assert.Equal("Sıra Sizde, Taş atmanız bekleniyor", game.txtMessage.text);
        Host.Run(5f);
        // By 15 s the player's seat has been switched to automatic play.
        Assert.True(game.player.playAuto);
        GameObject tile = Table.BarTiles(game)[0];
        Transform from = tile.transform.parent;
        Host.Drag(tile, Table.Pile(game));
        // While play is automatic, the player's drags are refused.
        Assert.Equal(from, tile.transform.parent);
        Host.Run(2.5f);
        // The automatic move discards one tile, passes the turn to seat 1 and turns the timer off.
        Assert.Equal(1, game.gameState.GetTurn());
        Assert.Equal(14, game.player.myTiles.Count);
        Assert.False(game.timerEnabled);
        Assert.Equal(game.gameState.TopDiscardedTileOfPlayer(0), Table.Of(game.player.myDiscardSlot.transform.GetChild(0).gameObject));
    }
}
