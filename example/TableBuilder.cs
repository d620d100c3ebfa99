// The host's part of the "Game" level: builds in code the table scene that the game's scripts look
// up, with blank placeholder art (Unity scenes are not written here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Okey.Business;
using Okey.Business.util;
using UnityEngine;
using UnityEngine.UI;

public static class TableBuilder
{
    public static void Build()
    {
        // DragHandeler.Start and Program find this object by its "Game" tag.
        GameObject gameObject = new GameObject("Game") { tag = "Game" };
        Game game = gameObject.AddComponent<Game>();
        ResourceLoader loader = gameObject.AddComponent<ResourceLoader>();
        loader.manNamesTextFile = NamesFile("manNames.txt");
        loader.womanNamesTextFile = NamesFile("womanNames.txt");

        game.tileSprites = new List<Sprite>();
        // Each sprite is named with GetTileName of the tile it shows, because Game finds sprites
        // by name with Array.IndexOf; a name not in the list gives -1 and the list indexer throws.
        foreach (Okey.Business.Color color in Enum.GetValues(typeof(Okey.Business.Color)))
        {
            for (int value = 1; value <= 13; value++)
                game.tileSprites.Add(new Sprite { name = new Tile(value, color).GetTileName() });
        }
        game.tileSprites.Add(new Sprite { name = Tile.FalseJoker(1, Okey.Business.Color.RED).GetTileName() });
        game.tileSprites.Add(new Sprite { name = Tile.Joker(1, Okey.Business.Color.RED).GetTileName() });
        // Game.GetTileGameObject instantiates this prefab, so its clones are named "Tile(Clone)",
        // the name DragHandeler.OnEndDrag checks for. It needs PlayerTile, Image, CanvasGroup and
        // DragHandeler, which those methods read.
        game.tilePrefab = NewTile("Tile", null);
        game.tilePrefab.AddComponent<PlayerTile>();
        game.tilePrefabClosed = new GameObject("TileClosed");
        game.tilePrefabClosed.AddComponent<Image>();
        // Game.handleGameFinished indexes both money lists by PlayerProfile.PlayerRoom, so each
        // needs an entry per room; room 0 gives 400 / 100, a rate of 4.
        game.roomMoneyValuesForJoin = new List<int> { 100, 500, 2500, 10000 };
        game.roomMoneyValuesForEarn = new List<int> { 400, 2000, 10000, 40000 };
        game.roomTimes = new List<int> { 45, 30, 20, 15 };
        game.tile1Sound = new AudioClip { name = "tile1" };
        game.tile2Sound = new AudioClip { name = "tile2" };
        game.tile3Sound = new AudioClip { name = "tile3" };

        // The table's slots, bar, seats and face-up tile sit under one canvas, as in the scene.
        GameObject canvas = new GameObject("Canvas");
        game.gostergeObject = new GameObject("Gosterge");
        game.gostergeObject.transform.SetParent(canvas.transform);
        game.gostergeObject.AddComponent<Image>();
        game.gostergeObject.AddComponent<PlayerTile>();
        game.timerObject = new GameObject("Timer");
        game.playerTimeText = NewText("PlayerTime", game.timerObject);
        game.txtTileCount = NewText("TileCount", null);
        game.txtMessageBack = Hidden("MessageBack");
        game.txtMessage = NewText("Message", game.txtMessageBack);
        game.messageBox = Hidden("MessageBox");
        game.txtMessageBox = NewText("MessageBoxText", game.messageBox);
        game.Console = Hidden("Console");
        game.txtConsole = NewText("ConsoleText", game.Console);
        game.scrollConsole = game.Console.AddComponent<Scrollbar>();
        game.winScreen = NewScreen("WinScreen");
        game.txtWinScreen = NewText("WinText", game.winScreen);
        game.loseScreen = NewScreen("LoseScreen");
        // DragHandeler re-parents dragged tiles under this tag, and Game.Start finds the sprite
        // library by its tag.
        new GameObject("Clicked") { tag = "Clicked" };
        GameObject library = new GameObject("SpriteLibrary") { tag = "SpriteLibrary" };
        // Game.handleGameFinished indexes avatars by PlayerProfile.PlayerAvatar, with the "man"
        // sprites first.
        library.AddComponent<SpriteLibrary>().avatars = Resources.LoadAll<Sprite>("man").Concat(Resources.LoadAll<Sprite>("woman")).ToArray();

        // Seat i discards into its own slot and takes from the previous seat's.
        GameObject[] discardSlots = new GameObject[4];
        for (int i = 0; i < 4; i++)
            discardSlots[i] = NewSlot("DiscardSlot" + i, "DiscardSlot", canvas, new Vector3(300 + 400 * i, 600, 0));

        GameObject playerObject = new GameObject("Player");
        Player player = playerObject.AddComponent<Player>();
        game.player = player;
        player.playerSlots = new List<GameObject>();
        player.playerBar = new GameObject("PlayerBar");
        player.playerBar.transform.SetParent(canvas.transform);
        // 28 bar slots in two rows of 14; slot 15 sits in column 1 of row 1, at x 220 and y 170.
        for (int i = 0; i < 28; i++)
            NewSlot("BarSlot" + i, "BarSlot", player.playerBar, new Vector3(100 + 120 * (i % 14), 340 - 170 * (i / 14), 0));
        // Seat 0 wraps round and takes from slot 3.
        player.myDiscardSlot = discardSlots[0];
        player.myGetSlot = discardSlots[3];

        // Only seats 1 to 3 are AI; seat i sits at index i - 1.
        game.players = new PlayerAI[3];
        for (int i = 1; i < 4; i++)
        {
            GameObject seat = new GameObject("PlayerAI" + i);
            seat.transform.SetParent(canvas.transform);
            seat.transform.position = new Vector3(400 * i, 900, 0);
            seat.AddComponent<Image>();
            PlayerAI ai = seat.AddComponent<PlayerAI>();
            ai.index = i;
            ai.myDiscardSlot = discardSlots[i];
            ai.myGetSlot = discardSlots[i - 1];
            ai.ChatBox = Hidden("ChatBox" + i);
            ai.ChatBoxText = NewText("ChatText" + i, ai.ChatBox);
            ai.myImage = new GameObject("Avatar" + i).AddComponent<Image>();
            ai.myName = NewText("Name" + i, seat);
            ai.myMoney = NewText("Money" + i, seat);
            ai.PlayerActiveImage = new Sprite { name = "active" };
            ai.PlayerPassiveImage = new Sprite { name = "passive" };
            game.players[i - 1] = ai;
        }

        // The one pile tile stays in the end slot at alpha 0; DragHandeler makes it visible only
        // while it is being drawn.
        game.endSlot = NewSlot("EndSlot", "EndSlot", canvas, new Vector3(960, 600, 0));
        NewTile("PileTile", game.endSlot).GetComponent<Image>().color = new UnityEngine.Color(1, 1, 1, 0);
    }

    private static TextAsset NamesFile(string file)
    {
        // Names are read from a Resources folder beside the program; File.ReadAllText throws if
        // the file is absent.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)));
    }

    private static GameObject NewTile(string name, GameObject parent)
    {
        GameObject tile = new GameObject(name);
        tile.transform.SetParent(parent?.transform);
        tile.AddComponent<Image>();
        tile.AddComponent<CanvasGroup>();
        tile.AddComponent<DragHandeler>();
        return tile;
    }

    private static GameObject NewSlot(string name, string tag, GameObject parent, Vector3 position)
    {
        GameObject slot = new GameObject(name) { tag = tag };
        slot.transform.SetParent(parent?.transform);
        slot.transform.position = position;
        slot.AddComponent<Slot>();
        // DragHandeler turns this layout group off and on around each drag, so every slot needs
        // one.
        slot.AddComponent<GridLayoutGroup>();
        return slot;
    }

    private static Text NewText(string name, GameObject parent)
    {
        GameObject text = new GameObject(name);
        text.transform.SetParent(parent?.transform);
        return text.AddComponent<Text>();
    }

    private static GameObject Hidden(string name)
    {
        GameObject hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    private static GameObject NewScreen(string name)
    {
        // Screens start hidden; Game.handleGameFinished shows the lose screen.
        GameObject screen = Hidden(name);
        GameWinLoseScreen texts = screen.AddComponent<GameWinLoseScreen>();
        // Program waits for this button to become active, which marks the end of the cash
        // count-up.
        texts.btnClose = new GameObject(name + "Close");
        texts.btnClose.transform.SetParent(screen.transform);
        texts.playerAvatar = new GameObject(name + "Avatar").AddComponent<Image>();
        texts.txtPlayerName = NewText(name + "Name", screen);
        texts.txtRate = NewText(name + "Rate", screen);
        texts.txtTotalCash = NewText(name + "TotalCash", screen);
        texts.txtWinLoseCash = NewText(name + "Cash", screen);
        return screen;
    }
}
