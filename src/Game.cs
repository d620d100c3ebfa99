/*
 * Central scene component for the Okey table. It holds sprites, prefabs, UI references, room money
 * tables and the GameState, builds tile objects for Tile values, runs the local player's turn
 * timer and shows the end-of-game result. Start creates gameState and the tileNames array, and
 * Update and every sprite lookup depend on both. A sprite is found by building a tile's name with
 * Extension.GetTileName and finding that name's index in tileNames, which lines up with
 * tileSprites. Other components find this object through the Game tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Okey.Business;
using Okey.Business.util;


public class Game : MonoBehaviour {

	public List<Sprite> tileSprites;
    public string[] tileNames;
	public GameObject tilePrefab;
	public GameObject tilePrefabClosed;

	public Player player;
	public PlayerAI[] players;

	public List<int> roomMoneyValuesForJoin;
    public List<int> roomMoneyValuesForEarn;
    public List<int> roomTimes;
    public int gameFinished;
	public int noMoreTiles;
	public int numMoves;
	/// <summary>
	/// Turn length in seconds, counted down by Update.
	/// </summary>
	public float playerTime=45f;
	public bool timerEnabled=true;
	public GameObject timerObject;
	public GameObject gostergeObject;
	public GameObject winScreen, loseScreen;
	public Text txtWinScreen;
	public GameObject endSlot;
	public GameObject txtMessageBack;
	public Text txtMessage;
	public GameObject messageBox;
	public Text txtMessageBox;
	public GameObject Console;
	public Text txtConsole;
	public Scrollbar scrollConsole;
	public GameState gameState;
	float timer;
	public Text playerTimeText;
	public Text txtTileCount;
	public Tile falseJoker;
	public Tile joker;
	public bool isGameFinished;
	public AudioClip tile1Sound,tile2Sound,tile3Sound;
	public SpriteLibrary spriteLibrary;
	

	void Start () 
	{
		Screen.sleepTimeout = 0;
		timer = playerTime;

		gameState = new GameState();
		falseJoker = gameState.GetFalseJoker();
		joker = gameState.GetJoker();

        // Names are copied in tileSprites order, so an index found by Array.IndexOf selects the
        // matching sprite. A name that is not present gives -1, and the list indexer then throws.
        tileNames = new string[tileSprites.Count];
        for (int i = 0; i < tileNames.Length; i++)
        {
            tileNames[i] = tileSprites[i].name;
        }

        // The indicator tile takes value and colour from the game state, and its joker flags stay
        // as set on its PlayerTile.
        PlayerTile faceUpTile = gostergeObject.GetComponent<PlayerTile>();
        faceUpTile.value = gameState.GetFaceUpTile().value;
        faceUpTile.color = gameState.GetFaceUpTile().color;  
        Tile tileForSprite = new Tile(faceUpTile.value,faceUpTile.color,faceUpTile.falseJoker,faceUpTile.joker);
        gostergeObject.GetComponent<Image>().sprite = tileSprites[Array.IndexOf(tileNames, Extension.GetTileName(tileForSprite))];		
		
		spriteLibrary = GameObject.FindGameObjectWithTag("SpriteLibrary").GetComponent<SpriteLibrary>();
		
	}	

	void Update()
	{
		// The timer counts down only on the local player's turn while timerEnabled is true.
		if(gameState.GetTurn() == player.myIndex && timerEnabled)
		{
			if(timer > 0){
				timer -= Time.deltaTime;
				playerTimeText.text=timer.ToIntString();
			}

			// With playerTime 45, once the timer reaches 35 or less, ten seconds have passed and
			// the reminder is set again on every frame after that.
			if(playerTime-timer>=10)
			{
				txtMessageBack.SetActive(true);
				txtMessage.text="Sıra Sizde, Taş atmanız bekleniyor";
			}

			// At zero the timer is turned off and reset before PlayAuto starts, so the coroutine
			// starts once. Counting resumes only after timerEnabled becomes true again.
			if(timer <= 0)
			{
				timerObject.SetActive(false);				
				timerEnabled = false;
				timer = playerTime;
				playerTimeText.text=timer.ToIntString();
				StartCoroutine(player.PlayAuto());
				
				
			}

		}
		else 
		{
			// Off turn, the timer is hidden and reset on every frame, so the next turn starts with
			// the full playerTime.
			timerObject.SetActive(false);			
			timerEnabled = false;
			timer = playerTime;
			playerTimeText.text=timer.ToIntString();

		}

	}

	/// <summary>
	/// Creates a face-up tile object from a Tile, copies its fields into PlayerTile and parents it
	/// under the given transform at 115 by 160.
	/// </summary>
	public GameObject GetTileGameObject(Tile tile,Transform instantiateTransform){

		GameObject tileObject = Instantiate (tilePrefab, instantiateTransform.position, Quaternion.identity) as GameObject;		
		PlayerTile playerTile = tileObject.GetComponent<PlayerTile> ();
		playerTile.color = tile.GetColor();
		playerTile.value = tile.GetValue();
		playerTile.falseJoker = tile.IsFalseJoker();
		playerTile.joker = tile.IsJoker();
		// For a joker the sprite of the non-joker tile with the same value and colour is used; the
		// flag is cleared only during the lookup.
		if(playerTile.joker)
		{			
			playerTile.joker=false; 
			Tile tileForSprite = new Tile(playerTile.value,playerTile.color,playerTile.falseJoker,playerTile.joker);
			tileObject.GetComponent<Image>().sprite = tileSprites[Array.IndexOf(tileNames, Extension.GetTileName(tileForSprite))];
			playerTile.joker=true;
		}
		else
		{
			tileObject.GetComponent<Image>().sprite = tileSprites[Array.IndexOf(tileNames, Extension.GetTileName(tile))];
		}		
		tileObject.transform.SetParent (instantiateTransform);
		tileObject.GetComponent<RectTransform>().sizeDelta=new Vector2(115,160);
		return tileObject;
	}

	/// <summary>
	/// Creates a face-down tile with the same size and parenting, but no tile data.
	/// </summary>
	public GameObject GetTileClosedGameObject(Transform instantiateTransform){

		GameObject tileObject = Instantiate (tilePrefabClosed, instantiateTransform.position, Quaternion.identity) as GameObject;			
		tileObject.transform.SetParent (instantiateTransform);
		tileObject.GetComponent<RectTransform>().sizeDelta=new Vector2(115,160);
		return tileObject;
	}

	public void handleNoMoreTilesLeft(){
		messageBox.SetActive(true);
		txtMessageBack.SetActive(true);
		txtMessageBox.text="Taş kalmadı.";
        Log.info("Taş kalmadı, [ " + numMoves + " ] kere oynandı");
    }

	/// <summary>
	/// Logs the winning hand and shows the lose screen with the room's stake.
	/// </summary>
	public void handleGameFinished(string winner,Hand hand){

        isGameFinished = true;
        Log.info("Oyun Bitti,  [ " + numMoves + " ] Kazanan " + winner +" ");

        // Each pair and each tile is followed by a comma, including the last one.
        string pairs = "Çiftler: ";

        foreach (Pair pair in hand.GetPairs())
        {
            pairs += pair.ToString() + ",";
        }

        string series = "Seriler: ";

        foreach (List<Tile> serie in hand.GetSeries())
        {
            foreach (Tile tile in serie)
            {
                series += tile.ToString() + ",";
            }

        }

        Log.info(pairs);
        Log.info(series);


        int earnValue = roomMoneyValuesForEarn[PlayerProfile.PlayerRoom];
        int joinValue = roomMoneyValuesForJoin[PlayerProfile.PlayerRoom];
        // Integer division: earn 250 and join 100 give a rate of 2.
        int rate = earnValue / joinValue;

        GameWinLoseScreen screen = loseScreen.GetComponent<GameWinLoseScreen>();
        loseScreen.SetActive(true);
        // The close button stays hidden until PlayerAIWinAnimation finishes.
        screen.btnClose.SetActive(false);
        screen.playerAvatar.sprite = spriteLibrary.avatars[PlayerProfile.PlayerAvatar];
        screen.txtPlayerName.text = winner ;
        screen.txtRate.text = rate + " Katı";
        screen.txtTotalCash.text =  "$"+ PlayerProfile.PlayerCash.ToString();
        screen.txtWinLoseCash.text = joinValue.ToString();

        StartCoroutine(PlayerAIWinAnimation(screen, joinValue));

	}
	
	public IEnumerator PlayerAIWinAnimation(GameWinLoseScreen losescreen,int cash)
    {
		
		// Counts up in steps of 10 with at least one frame between steps. The last value shown is
		// the largest multiple of 10 not above cash, for example 90 for 95.
		for(int i=0;i<=cash;i+=10)
        {
            yield return new WaitForSeconds(0.001f);
            losescreen.txtWinLoseCash.text = "$" + i.ToString();
        }
        losescreen.btnClose.SetActive(true);
    }
}
