/*
 * The local player's seat in an Okey table: Awake charges the room's join fee, and Start takes the
 * dealt tiles from the game state, lets the bot arrange them into a Hand and lays that hand out on
 * the bar slots. Each draw or discard goes through the shared game state, after which myTiles and
 * names are re-read from it. After a discard, the bar is read back into groups to test for a
 * finished hand, and a coroutine then plays the three AI seats in order with delays before
 * switching the turn timer back on. Winning credits cash and animates the win screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Okey.Business;
using Okey.Business.util;
using Okey.Business.simulation;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {

	/// <summary>
	/// Tile names mirroring myTiles, rebuilt by FillNames after each change to the hand.
	/// </summary>
	public List<string> names = new List<string>();
	public GameObject playerBar;
	/// <summary>
	/// Filled in Awake from playerBar's children in hierarchy order; slot indexes 0–13 and 14
	/// onward are used as the two bar rows.
	/// </summary>
	public List<GameObject> playerSlots;
	public List<Tile> myTiles;
	public GameObject myDiscardSlot;
	public GameObject myGetSlot;

	private Hand myHand;
	/// <summary>
	/// Seat index compared with the game state's turn to decide whether this player may act.
	/// </summary>
	public int myIndex = 0;
	private Game game;
	private float animationTime = 1f;
	private SmartOkeyBot logic;
	/// <summary>
	/// True only while PlayAuto is running.
	/// </summary>
	public bool playAuto = false;

	void Awake()
	{
		game = GameObject.FindWithTag("Game").GetComponent<Game>();
		logic = new SmartOkeyBot();
		foreach (Transform child in playerBar.transform)
		{
			playerSlots.Add(child.gameObject);
		}
		// Both the turn time and the join fee are looked up by the room index stored in
		// PlayerProfile.
		game.playerTime = game.roomTimes[PlayerProfile.PlayerRoom];


		int remainingCash = PlayerProfile.PlayerCash - game.roomMoneyValuesForJoin[PlayerProfile.PlayerRoom];
		// When the fee exceeds the balance, the message box is shown and the cash is left
		// unchanged; otherwise the fee is deducted right away.
		if (remainingCash < 0)
		{
			game.messageBox.SetActive(true);
			game.txtMessageBox.text = "Bu masaya oturmak için paranız yetmiyor.";
		}
		else
		{
			PlayerProfile.SetPlayerCash(remainingCash);
		}
	}

	void Start()
	{
		myTiles = game.gameState.GetPlayerTiles()[myIndex];
		// The bot arranges the dealt tiles into series, pairs and free tiles; a null result
		// reloads the current scene.
		myHand = logic.Play(game.joker, myTiles, true);
		if(myHand == null) Application.LoadLevel(Application.loadedLevel);
		BarCreateUI(myHand);
		FillNames();
	}

	public void PlayerWinAndMoneyEarn(bool winWithJoker)
	{
		game.isGameFinished = true;
		int earnValue = game.roomMoneyValuesForEarn[PlayerProfile.PlayerRoom];
		int finalEarn = earnValue;
		if (winWithJoker)
		{
			finalEarn = earnValue * 2;
		}

		// Integer ratio of earn to join value, e.g. earn 500 and join 100 give 5; with a joker win
		// the credited cash is doubled, but this rate is not.
		int rate = earnValue / game.roomMoneyValuesForJoin[PlayerProfile.PlayerRoom];

		PlayerProfile.SetPlayerCash(PlayerProfile.PlayerCash + finalEarn);
		GameWinLoseScreen winScreen = game.winScreen.GetComponent<GameWinLoseScreen>();
		winScreen.btnClose.SetActive(false);
		game.winScreen.SetActive(true);
		winScreen.playerAvatar.sprite = game.spriteLibrary.avatars[PlayerProfile.PlayerAvatar];
		winScreen.txtPlayerName.text = PlayerProfile.PlayerName;
		winScreen.txtRate.text = rate.ToString() + " Katı";
		winScreen.txtTotalCash.text = "$" + PlayerProfile.PlayerCash.ToString();
		if (winWithJoker) {
			winScreen.txtRate.text = winScreen.txtRate.text + " x 2";
		}
		StartCoroutine(PlayerWinAnimation(winScreen, earnValue, winWithJoker));
	}

	public IEnumerator PlayerWinAnimation(GameWinLoseScreen winscreen, int cash, bool winWithJoker)
	{
		// Counts up in about a hundred frame-bound waits, whatever the earn value, and ends on it;
		// the joker doubling is shown as a " x 2" suffix rather than in the counted number.
		int step = System.Math.Max(1, cash / 100);
		// The loop runs to cash + step so the last pass reaches at least cash, and Min clamps the
		// shown amount to it.
		for (int i = 0; i < cash + step; i += step)
		{
			yield return new WaitForSeconds(0.001f);
			winscreen.txtWinLoseCash.text = "$" + System.Math.Min(i, cash).ToString();
			if (winWithJoker)
				winscreen.txtWinLoseCash.text = winscreen.txtWinLoseCash.text + " x 2";
		}
		winscreen.btnClose.SetActive(true);
	}

	private void FillNames()
	{
		names.Clear();
		foreach (Tile tile in myTiles) {
			names.Add(tile.GetTileName());
		}
	}

	/// <summary>
	/// Rebuilds the bar as groups of adjacent tiles: a group closes at an empty slot, at the last
	/// slot, or at the slot halfway through the list. Each tile is added before the check, so the
	/// closing slot's own tile stays in the group. With 26 slots, tiles in slots 13 and 14 land in
	/// separate groups even though they touch.
	/// </summary>
	public List<List<Tile>> GetPlayerBarSlots()
	{
		List<List<Tile>> barSlots = new List<List<Tile>>();
		List<Tile> tiles = new List<Tile>();
		int counter = 0;
		foreach (GameObject slot in playerSlots)
		{
			counter++;
			if (slot.transform.childCount > 0)
			{
				PlayerTile playerTile = slot.transform.GetChild(0).GetComponent<PlayerTile>();
				tiles.Add(new Tile(playerTile.value, playerTile.color, playerTile.falseJoker, playerTile.joker));
			}
			if (slot.transform.childCount == 0 || counter == playerSlots.Count || counter == (playerSlots.Count / 2))
			{
				if (tiles.Count > 0)
				{
					barSlots.Add(tiles);
					tiles = new List<Tile>();
				}
			}
		}
		return barSlots;
	}

	/// <summary>
	/// Replaces myHand with one built from the bar: a two-tile group counts as a pair only if
	/// FindPairs finds one, and a longer group counts as a series only if FindAllSeries returns a
	/// series that uses every tile. Any other group goes to the free tiles.
	/// </summary>
	public bool PlayerWinControl()
	{
		List<List<Tile>> barSlots = GetPlayerBarSlots();
		myHand = new Hand();
		foreach (List<Tile> tiles in barSlots)
		{
			if (tiles.Count == 1)
			{
				myHand.GetFreeTiles().Add(tiles[0]);
			}
			if (tiles.Count == 2)
			{
				List<Pair> pairs = logic.FindPairs(game.joker, tiles);
				if(pairs.Count>0) myHand.GetPairs().AddLast(new Pair(tiles[0], tiles[1]));
				else {
					foreach (Tile tile in tiles) {
						myHand.GetFreeTiles().Add(tile);
					}
				}
			}
			if (tiles.Count > 2)
			{
				List<List<Tile>> oneSeries = logic.FindAllSeries(game.joker, tiles).Where(p => p.Count == tiles.Count).ToList();
				if(oneSeries.Count() > 0) {
					myHand.AddSerie(tiles);
				} else {
					foreach (Tile tile in tiles) {
						myHand.GetFreeTiles().Add(tile);
					}
				}
			}
		}
		//Add faceup tile to free tiles
		myHand.GetFreeTiles().Add(game.gameState.GetFaceUpTile());
		Debug.Log(myHand.IsFinished());
		return myHand.IsFinished();
	}

	/// <summary>
	/// Places series first, then pairs, then free tiles, moving to slot 14 when a group would not
	/// fit in what is left of the first row; e.g. slot 12 with a three-tile series starts it at 14.
	/// </summary>
	private void BarCreateUI(Hand hand)
	{
		if (hand != null) {
			int slot = 0;
			//series
			foreach (List<Tile> tiles in hand.GetSeries()) {
				if (14 - slot < tiles.Count) {
					slot = 14;
				}
				foreach (Tile tile in tiles) {
					TileCreateUI(ref slot, tile);
				}
				slot++;
			}
			//pairs
			if (hand.GetPairs().Count > 0) {
				slot = 0;
			}
			foreach (Pair pair in hand.GetPairs()) {
				List<List<Tile>> pairs = new List<List<Tile>>();
				pairs.Add(new List<Tile>() {
					pair.getTile1(),
					pair.getTile2()
				});
				foreach (List<Tile> tiles in pairs) {
					if (14 - slot < tiles.Count) {
						slot = 14;
					}
					foreach (Tile tile in tiles) {
						TileCreateUI(ref slot, tile);
					}
					slot++;
				}
			}
			//freetiles
			List<Tile> freeTiles = new List<Tile>();
			if (hand.GetFreeTiles().Count >= 1) {
				//fill by freetiles
				foreach (Okey.Business.Color color in System.Enum.GetValues(typeof(Okey.Business.Color)).Cast<Okey.Business.Color>()) {
					List<Tile> colorTiles = SmartOkeyBot.FilterByColor(color, hand.GetFreeTiles());
					freeTiles.AddRange(colorTiles.OrderBy(p => p.value));
				}

			}
			if (freeTiles.Count >= 14) {
				slot = 0;
			}
			//order orderby value and fill to bar
			foreach (Tile tile in freeTiles) {
				// Checked before each tile: when slot is between 1 and 13 and the whole free-tile
				// list is longer than the room left in the first row, placement jumps to slot 14.
				if (14 - slot < freeTiles.Count && (slot < 14 && slot > 0))
					slot = 14;
				TileCreateUI(ref slot, tile);
			}

		} else {
			Debug.Log("El boş dönüyor. Kontrol et.");
		}

	}

	/// <summary>
	/// The sprite is picked by the tile name's index in game.tileNames; slot is passed by ref, so
	/// each call moves the caller's position on by one.
	/// </summary>
	private void TileCreateUI(ref int slot, Tile tile)
	{
		GameObject obj = Instantiate(game.tilePrefab);
		obj.transform.SetParent(playerSlots[slot].transform);
		obj.GetComponent<Image>().sprite = game.tileSprites[System.Array.IndexOf(game.tileNames, tile.GetTileName())];
		PlayerTile playerTile = obj.GetComponent<PlayerTile>();
		playerTile.color = tile.GetColor();
		playerTile.value = tile.GetValue();
		playerTile.falseJoker = tile.IsFalseJoker();
		playerTile.joker = tile.IsJoker();
		slot++;
	}

	/// <summary>
	/// Plays seat i only when it is not this player's turn. It returns true when that seat finishes
	/// the game or the pile runs out, which stops the seats after it.
	/// </summary>
	private bool PlayAI(int i)
	{
		var turn = game.gameState.GetTurn();
		if (turn != myIndex)
		{
			try
			{
				game.players[i].Play(game.gameState);
				game.numMoves++;
				game.txtTileCount.text = "" + game.gameState.GetTilesCount();
				game.gameState.CheckValid();
			}
			catch (GameFinishedException gfe)
			{
				// A GameFinishedException that carries an unfinished hand is rethrown as a plain
				// exception instead of being reported.
				if (!gfe.getHand().IsFinished())
				{
					throw new System.Exception("Hand is not finished. Check your implementation : " + gfe.getHand());
				}
				game.handleGameFinished(game.players[i].myName.text, gfe.getHand());
				game.gameFinished++;
				Debug.Log(game.gameFinished + " / " + game.noMoreTiles);
				return true;
			}
			if (game.gameState.GetTiles().Count <= 0)
			{
				game.handleNoMoreTilesLeft();
				game.noMoreTiles++;
				return true;
			}
		}
		return false;
	}

	public void DrawFromCenter(GameObject slot)
	{
		Tile tile = game.gameState.DrawFromCenterTiles(myIndex);
		myTiles = game.gameState.GetPlayerTiles()[myIndex];
		FillNames();
		GameObject tileObj = game.GetTileGameObject(tile, slot.transform);
		// The layout group on the new parent is enabled so the drawn tile is arranged into the
		// slot.
		tileObj.transform.parent.GetComponent<GridLayoutGroup>().enabled = true;
		game.txtTileCount.text = "" + game.gameState.GetTilesCount();
	}

	public void DrawFromDiscarded()
	{
		// Only the game state and the name list change here; no tile object is created.
		game.gameState.DrawFromDiscardedTiles(myIndex);
		myTiles = game.gameState.GetPlayerTiles()[myIndex];
		FillNames();
	}

	public void Play(PlayerTile playerTile)
	{
		int turn = game.gameState.GetTurn();
		Tile tile = null;
		if (turn == myIndex)
		{
			tile = new Tile(playerTile.value, playerTile.color, playerTile.falseJoker, playerTile.joker);
			game.gameState.DiscardTile(myIndex, tile);
			myTiles = game.gameState.GetPlayerTiles()[myIndex];
			FillNames();
			game.numMoves++;
			game.txtTileCount.text = "" + game.gameState.GetTilesCount();
			// After the discard, a finished bar only shows a message; the AI turns start either
			// way.
			if (PlayerWinControl())
			{
				game.txtMessageBack.SetActive(true);
				game.txtMessage.text = "Oyunu bitirmek için taşı ortaya atmalısınız.";

			}
			StartCoroutine(PlayAI(2f));
		}
	}
	public IEnumerator PlayAuto()
	{
		playAuto = true;
		//Take from center
		if (myTiles.Count == 14 && (game.gameState.GetTurn() == myIndex))
		{
			AudioSource.PlayClipAtPoint(game.tile1Sound, transform.position);
			GameObject firstEmptySlot = playerSlots.Where(p => p.transform.childCount == 0).First();
			DrawFromCenter(firstEmptySlot);
			
		}
		yield return new WaitForSeconds(animationTime);

		//Discard Tile
		AudioSource.PlayClipAtPoint(game.tile2Sound, transform.position);
		GameObject lastSlot = playerSlots.Where(p => p.transform.childCount > 0).Last();
		// The slot's layout group is off while iTween moves the tile, so it does not pull the tile
		// back; it is switched on again after the discard.
		lastSlot.GetComponent<GridLayoutGroup>().enabled = false;
		PlayerTile playerTile = lastSlot.transform.GetChild(0).GetComponent<PlayerTile>();
		Slot slot = myDiscardSlot.GetComponent<Slot>();
		iTween.MoveTo(playerTile.gameObject, myDiscardSlot.transform.position, animationTime);
		yield return new WaitForSeconds(animationTime);
		// An item already in the discard slot is destroyed before the moved tile is parented
		// there.
		if(null != slot.item)
			Destroy(slot.item);
		playerTile.gameObject.transform.SetParent(myDiscardSlot.transform);
		playerTile.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		Play(playerTile);
		lastSlot.GetComponent<GridLayoutGroup>().enabled = true;
		playAuto = false;
	}

	/// <summary>
	/// Each AI seat is highlighted, may chat, waits, plays, waits again and is unhighlighted; a
	/// finished game skips the seats after it. The turn timer is switched back on only inside the
	/// third seat's block.
	/// </summary>
	private IEnumerator PlayAI(float second)
	{
		bool gameFinished = game.isGameFinished;
		if (!gameFinished) //first player
		{
			PlayerChatBox(game.players[0], true);
			game.players[0].GetComponent<Image>().sprite = game.players[0].PlayerActiveImage;
			yield return new WaitForSeconds(second);
			gameFinished = PlayAI(0);
			yield return new WaitForSeconds(second);
			game.players[0].GetComponent<Image>().sprite = game.players[0].PlayerPassiveImage;
			PlayerChatBox(game.players[0], false);
		}
		if (!gameFinished) //second player
		{
			PlayerChatBox(game.players[1], true);
			game.players[1].GetComponent<Image>().sprite = game.players[1].PlayerActiveImage;
			yield return new WaitForSeconds(second);
			gameFinished = PlayAI(1);
			yield return new WaitForSeconds(second);
			game.players[1].GetComponent<Image>().sprite = game.players[1].PlayerPassiveImage;
			PlayerChatBox(game.players[1], false);
		}
		if (!gameFinished) //third player
		{
			PlayerChatBox(game.players[2], true);
			game.players[2].GetComponent<Image>().sprite = game.players[2].PlayerActiveImage;
			yield return new WaitForSeconds(second);
			gameFinished = PlayAI(2);
			yield return new WaitForSeconds(second);
			game.players[2].GetComponent<Image>().sprite = game.players[2].PlayerPassiveImage;
			PlayerChatBox(game.players[2], false);
			game.timerObject.SetActive(true);
			game.timerEnabled = true;
		}
	}

	private void PlayerChatBox(PlayerAI player, bool active)
	{
		if (active) {
			// Random.Range with int bounds excludes the maximum, so talk is 0–4 and a message
			// appears on one turn in five.
			int talk = Random.Range(0, 5);
			if (talk == 3) {
				player.ChatBox.SetActive(true);
				player.ChatBoxText.text = ChatText.Messages[Random.Range(0, ChatText.Messages.Count)];
			}
		} else {
			player.ChatBox.SetActive(false);
		}
	}

}
