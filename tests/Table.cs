using System.Collections.Generic;
using System.Linq;
using Okey.Business;
using UnityEngine;

// Sits down at the example's table as the menu's button does, and finds what the tests drag.
public static class Table
{
    public static Game Sit(int room, int cash)
    {
        PlayerPrefs.DeleteAll();
        PlayerProfile.SetPlayerCash(cash);
        Host.RegisterLevel("Game", TableBuilder.Build);
        new GameObject("Menu").AddComponent<ButtonScripts>().BtnGame(room);
        Host.Frame();
        return GameObject.FindGameObjectWithTag("Game").GetComponent<Game>();
    }

    public static List<GameObject> BarTiles(Game game)
    {
        return game.player.playerSlots.Where(s => s.transform.childCount > 0).Select(s => s.transform.GetChild(0).gameObject).ToList();
    }

    public static GameObject EmptySlot(Game game)
    {
        return game.player.playerSlots.First(s => s.transform.childCount == 0);
    }

    public static GameObject Pile(Game game)
    {
        return game.endSlot.transform.GetChild(0).gameObject;
    }

    public static Tile Of(GameObject tile)
    {
        PlayerTile p = tile.GetComponent<PlayerTile>();
        return new Tile(p.value, p.color, p.falseJoker, p.joker);
    }

    // Drags the bar's last tile onto the discard slot, or onto the tile lying there.
    public static GameObject Discard(Game game)
    {
        Transform slot = game.player.myDiscardSlot.transform;
        GameObject tile = BarTiles(game).Last();
        Host.Drag(tile, slot.childCount > 0 ? slot.GetChild(0).gameObject : slot.gameObject);
        return tile;
    }
}
