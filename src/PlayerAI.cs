/*
 * Controls one computer opponent in an Okey game. Start binds it to the shared Game and
 * ResourceLoader, takes its tile list from the game state by index, and randomises the name,
 * picture and money it displays. Each turn, Play asks the SmartOkeyBot logic for a hand. With 14
 * tiles it first draws from the center pile or the previous player's discards. It then discards
 * through DiscardTile, which throws GameFinishedException when the hand wins, and coroutines
 * animate the draw and the discard. PlaySimulation makes the same decisions without any animation.
 */
using Okey.Business;
using Okey.Business.simulation;
using Okey.Business.util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAI : MonoBehaviour
{
    /// <summary>
    /// Points at the same list object the game state holds for this seat, and is re-read at the
    /// start of each Play.
    /// </summary>
    public List<Tile> myTiles;
    public GameObject myDiscardSlot;
    public GameObject myGetSlot;
    public GameObject ChatBox;
    public Text ChatBoxText;
    public Image myImage;
    public Sprite PlayerActiveImage;
    public Sprite PlayerPassiveImage;
    public Text myName;
    public Text myMoney;
    /// <summary>
    /// Seat number: it selects this player's tiles and its discard pile, and through
    /// OkeyUtil.previousPlayer, whose discards it may draw.
    /// </summary>
    public int index;

    private IOkeyBot logic;
    private Game game;
    /// <summary>
    /// Seconds per tile move; the discard animation starts after twice this, once a draw animation
    /// in the same turn has finished.
    /// </summary>
    private float animationTime = 1.0f;
    private ResourceLoader loader;

    public PlayerAI()
    {
        // Created in the constructor, so the bot exists before Start or any Play call.
        logic = new SmartOkeyBot();
    }

    // Use this for initialization
    public void Start()
    {
        game = GameObject.FindWithTag("Game").GetComponent<Game>();
        loader = GameObject.FindWithTag("Game").GetComponent<ResourceLoader>();
        // Needs the Game component's gameState to be set before this Start runs.
        myTiles = game.gameState.GetPlayerTiles()[index];
        MyInfo();
    }

    private void MyInfo()
    {
        // Gender decides which sprite and name arrays are used; both arrays must already be filled
        // by ResourceLoader.Start.
        Gender gender = Extension.RandomEnumValue<Gender>();
        if (gender == Gender.male)
        {
            myImage.sprite = Extension.RandomSprite(loader.manSprites);
            // Random.Range with ints excludes the upper bound, so the index always stays inside
            // the array.
            myName.text = loader.manNames[UnityEngine.Random.Range(0, loader.manNames.Count())];
        }
        else
        {
            myImage.sprite = Extension.RandomSprite(loader.womanSprites);
            myName.text = loader.womanNames[UnityEngine.Random.Range(0, loader.womanNames.Count())];
        }
        // Shows a random amount in hundreds: Range(10, 40) gives 10 to 39, so 25 becomes $2500,
        // and the full range is $1000 to $3900.
        myMoney.text = "$" + UnityEngine.Random.Range(10, 40).ToString() + "00";
    }

    public void Play(GameState gameState)
    {
        try
        {
            Tile discardedTile = null;
            Tile drawnTile = null;
            bool drawFromCenter = false;
            bool drawFromDiscarded = false;

            // Logic
            myTiles = gameState.GetPlayerTiles()[index];

            Tile joker = gameState.GetJoker();
            var handComparator = new HandComparator(joker);
            // With 15 tiles, this seat draws nothing this turn and only discards.
            if (myTiles.Count() == 15)
            {
                Hand hand = logic.Play(joker, myTiles, false);

                discardedTile = DiscardTile(gameState, hand);
                StartCoroutine(DropTileGameObject(discardedTile));
            }
            else if (myTiles.Count() == 14)
            {
                // With 14 tiles, the player must first draw either the previous seat's top discard
                // or the top center tile.
                int previousPlayerIndex = OkeyUtil.previousPlayer(index);

                Tile discardedTopOfPreviousPlayer = gameState.TopDiscardedTileOfPlayer(previousPlayerIndex);
                Tile topCenter = gameState.TopCenterTile();

                // If both sources are empty there is no legal draw, so the turn aborts with an
                // exception.
                if (topCenter == null && discardedTopOfPreviousPlayer == null)
                {
                    throw new Exception("Player " + index + " taş çekemez. Ortadaki ve atılmış taşlar bitti.");
                }
                // When only one source has a tile, that source is used without asking the bot to
                // compare.
                if (discardedTopOfPreviousPlayer == null && topCenter != null)
                {
                    drawnTile = gameState.DrawFromCenterTiles(index);
                    drawFromCenter = true;

                    // Debug
                    Log.info("Play Center: " + myTiles.ListTileToString());

                    // The bot is asked after the draw call, so the discard is chosen from myTiles
                    // as it stands after drawing.
                    Hand hand = logic.Play(joker, myTiles, false);
                    discardedTile = DiscardTile(gameState, hand);
                }
                else if (topCenter == null && discardedTopOfPreviousPlayer != null)
                {
                    drawnTile = gameState.DrawFromDiscardedTiles(index);
                    drawFromDiscarded = true;

                    // Debug
                    Log.info("Play Discarded: " + myTiles.ListTileToString());
                    Hand hand = logic.Play(joker, myTiles, false);
                    discardedTile = DiscardTile(gameState, hand);
                }
                else
                    // iki tarafta taşı olanlardan biri seçilecek
                {  // choose from one of them.
                    Log.info("Play Choose: " + myTiles.ListTileToString());

                    // Each candidate is tried on a copy of the hand, so myTiles stays untouched
                    // until the real draw below.
                    var list = new List<Tile>(myTiles);
                    list.Add(topCenter);
                    Hand handForCenter = logic.Play(joker, list, false);

                    list = new List<Tile>(myTiles);
                    list.Add(discardedTopOfPreviousPlayer);
                    Hand handForDiscarded = logic.Play(joker, list, false);

                    // A positive result takes the previous player's discard; a negative one takes
                    // the center tile.
                    int result = handComparator.Compare(handForCenter, handForDiscarded);

                    if (result > 0)
                    {
                        drawnTile = gameState.DrawFromDiscardedTiles(index);
                        drawFromDiscarded = true;
                    }
                    else if (result < 0)
                    {
                        drawnTile = gameState.DrawFromCenterTiles(index);
                        drawFromCenter = true;
                    }
                    else
                    {
                        // On a tie, about 80% of draws (NextDouble above 0.2) go to the discard
                        // pile and the rest to the center.
                        int discard = (new System.Random().NextDouble() > 0.2) ? 1 : 0;
                        // Rastgele
                        if (discard == 1)
                        {
                            drawnTile = gameState.DrawFromDiscardedTiles(index);
                            drawFromDiscarded = true;
                        }
                        else
                        {
                            drawnTile = gameState.DrawFromCenterTiles(index);
                            drawFromCenter = true;
                        }
                    }

                    // Debug
                    Log.info("Play: " + myTiles.ListTileToString());

                    Hand hand = logic.Play(joker, myTiles, false);
                    // A win thrown here leaves Play before either coroutine below is started, so
                    // the winning turn is not animated.
                    discardedTile = DiscardTile(gameState, hand);
                }

                // The draw animation starts first and takes animationTime, while the discard
                // coroutine waits twice that, so the two moves play one after the other.
                if (drawnTile != null)
                {
                    StartCoroutine(DrawTileGameObject(gameState, drawnTile, drawFromCenter, drawFromDiscarded));
                }

                if (discardedTile != null)
                {
                    StartCoroutine(DropTileGameObject(discardedTile));
                }
            }
            else
            {
                // Any other tile count breaks the 14-or-15 rule and aborts the turn.
                throw new Exception("Tüm oyuncuların 14 yada 15 taşı olmalıdır. Player " + index + " - " + myTiles.Count() + " taşı var");
            }
        }
        catch (GameFinishedException)
        {
            // GameFinishedException goes on to the caller of Play; other exceptions, such as the
            // no-tiles case, are not caught and propagate as well.
            throw;
        }
    }

    /// <summary>
    /// Simulasyon için
    /// Oyuncu oynuyor.
    /// </summary>
    /// <param name="gameState"></param>
    public void PlaySimulation(GameState gameState)
    {
        // Makes the same draw and discard choices as Play, but sets no source flags and starts no
        // coroutine, so only gameState changes.
        try
        {
            Tile discardedTile = null;
            Tile drawnTile = null;

            // Logic
            myTiles = gameState.GetPlayerTiles()[index];

            Tile joker = gameState.GetJoker();
            var handComparator = new HandComparator(joker);
            if (myTiles.Count() == 15)
            {
                Hand hand = logic.Play(joker, myTiles, false);

                discardedTile = DiscardTile(gameState, hand);
            }
            else if (myTiles.Count() == 14)
            {
                int previousPlayerIndex = OkeyUtil.previousPlayer(index);

                Tile discardedTopOfPreviousPlayer = gameState.TopDiscardedTileOfPlayer(previousPlayerIndex);
                Tile topCenter = gameState.TopCenterTile();

                if (topCenter == null && discardedTopOfPreviousPlayer == null)
                {
                    throw new Exception("Player " + index + " taş çekemez. Ortadaki ve atılmış taşlar bitti.");
                }
                if (discardedTopOfPreviousPlayer == null && topCenter != null)
                {
                    drawnTile = gameState.DrawFromCenterTiles(index);

                    // Debug
                    Log.info("Play Center: " + myTiles.ListTileToString());

                    Hand hand = logic.Play(joker, myTiles, false);
                    discardedTile = DiscardTile(gameState, hand);
                }
                else if (topCenter == null && discardedTopOfPreviousPlayer != null)
                {
                    drawnTile = gameState.DrawFromDiscardedTiles(index);

                    // Debug
                    Log.info("Play Discarded: " + myTiles.ListTileToString());
                    Hand hand = logic.Play(joker, myTiles, false);
                    discardedTile = DiscardTile(gameState, hand);
                }
                else
                    // iki tarafta taşı olanlardan biri seçilecek
                {  // choose from one of them.
                    Log.info("Play Choose: " + myTiles.ListTileToString());

                    var list = new List<Tile>(myTiles);
                    list.Add(topCenter);
                    Hand handForCenter = logic.Play(joker, list, false);

                    list = new List<Tile>(myTiles);
                    list.Add(discardedTopOfPreviousPlayer);
                    Hand handForDiscarded = logic.Play(joker, list, false);

                    int result = handComparator.Compare(handForCenter, handForDiscarded);

                    if (result > 0)
                    {
                        drawnTile = gameState.DrawFromDiscardedTiles(index);
                    }
                    else if (result < 0)
                    {
                        drawnTile = gameState.DrawFromCenterTiles(index);
                    }
                    else
                    {
                        // Same 80/20 tie-break as Play, using a fresh System.Random on each call.
                        int discard = (new System.Random().NextDouble() > 0.2) ? 1 : 0;
                        // Rastgele
                        if (discard == 1)
                        {
                            drawnTile = gameState.DrawFromDiscardedTiles(index);
                        }
                        else
                        {
                            drawnTile = gameState.DrawFromCenterTiles(index);
                        }
                    }

                    // Debug
                    Log.info("Play: " + myTiles.ListTileToString());

                    Hand hand = logic.Play(joker, myTiles, false);
                    discardedTile = DiscardTile(gameState, hand);
                }
            }
            else
            {
                throw new Exception("Tüm oyuncuların 14 yada 15 taşı olmalıdır. Player " + index + " - " + myTiles.Count() + " taşı var");
            }
        }
        catch (GameFinishedException)
        {
            throw;
        }
    }

    /// <summary>
    /// Animates a draw that gameState already applied. Either the object from
    /// GetTileClosedGameObject flies from game.endSlot, or the get slot's shown discard flies to
    /// this player. The moving object is destroyed after animationTime.
    /// </summary>
    private IEnumerator DrawTileGameObject(GameState gameState, Tile drawnTile, bool drawFromCenter, bool drawFromDiscarded)
    {
        AudioSource.PlayClipAtPoint(game.tile1Sound, transform.position);

        Slot slot = myGetSlot.GetComponent<Slot>();
        GameObject tileObject = null;

        if (drawFromCenter)
        {
            tileObject = game.GetTileClosedGameObject(transform);
            tileObject.transform.position = game.endSlot.transform.position;
            iTween.MoveTo(tileObject, transform.position, animationTime);
        }

        if (drawFromDiscarded && slot.item)
        {
            // The grid layout is turned off while its item moves, otherwise it would keep
            // positioning the item inside the slot; it is re-enabled after the wait.
            slot.GetComponent<GridLayoutGroup>().enabled = false;
            tileObject = slot.item;
            iTween.MoveTo(slot.item, transform.position, animationTime);

            int previousPlayerIndex = OkeyUtil.previousPlayer(index);
            // Read after the draw, so this is the tile now under the one taken; if there is one,
            // it is shown in the get slot.
            Tile discardedTopOfPreviousPlayer = gameState.TopDiscardedTileOfPlayer(previousPlayerIndex);
            if (discardedTopOfPreviousPlayer != null)
            {
                GameObject discardedObject = game.GetTileGameObject(discardedTopOfPreviousPlayer, transform);
                discardedObject.transform.position = myGetSlot.transform.position;
                discardedObject.transform.SetParent(myGetSlot.transform);
            }
        }

        if (tileObject != null)
        {
            // An object tagged Clicked must exist, since its transform is used directly.
            tileObject.transform.SetParent(GameObject.FindGameObjectWithTag("Clicked").transform);
        }

        yield return new WaitForSeconds(animationTime);
        slot.GetComponent<GridLayoutGroup>().enabled = true;
        if (tileObject != null)
        {
            // The drawn tile object is removed rather than placed in a visible hand.
            Destroy(tileObject);
        }
    }

    /// <summary>
    /// Waits twice animationTime so that a draw animation started in the same turn finishes first.
    /// It then moves a new tile object to the discard slot, replaces any tile shown there, and
    /// parents the new one to the slot.
    /// </summary>
    private IEnumerator DropTileGameObject(Tile tileDiscarded)
    {
        yield return new WaitForSeconds(animationTime * 2);
        AudioSource.PlayClipAtPoint(game.tile2Sound, transform.position);

        GameObject tileObject = game.GetTileGameObject(tileDiscarded, transform);
        Slot slot = myDiscardSlot.GetComponent<Slot>();

        iTween.MoveTo(tileObject, myDiscardSlot.transform.position, animationTime);
        yield return new WaitForSeconds(animationTime);

        if (slot.item != null)
        {
            // Each slot shows only one discard; the previous top tile is destroyed once the new
            // one arrives.
            Destroy(slot.item);
        }

        tileObject.transform.SetParent(myDiscardSlot.transform);
    }

    /// <summary>
    /// Picks and applies this seat's discard from the bot's hand. It uses hand.GetFreeTiles() when
    /// that has two or more tiles, and otherwise the first series, avoiding the joker as the first
    /// pick. Exactly one free tile counts as a finished hand and throws GameFinishedException
    /// instead of discarding.
    /// </summary>
    private Tile DiscardTile(GameState gameState, Hand hand)
    {
        Tile joker = gameState.GetJoker();

        try
        {
            Log.debug("Player " + gameState.GetTurn() + " " + hand.ToString());

            Tile tileDiscarded;
            List<Tile> freeTiles = hand.GetFreeTiles();
            // Example: with no free tiles and a first series of [joker, 5, 6], the 5 is discarded;
            // a one-tile series holding only the joker still discards the joker.
            if (freeTiles.Count <= 0)
            {
                // No free tile, so discard from lowest length series
                Tile discarded = hand.GetSeries().ToArray()[0][0];
                // Check the segment is not containing joker
                if (discarded == joker && hand.GetSeries().ToArray()[0].Count > 1)
                {
                    // Discard second one
                    discarded = hand.GetSeries().ToArray()[0][1];
                }

                tileDiscarded = discarded;
                gameState.DiscardTile(index, discarded);

            }
            else
            {
                // Exactly one free tile ends the game here; nothing is discarded, and the current
                // turn and hand are carried by the exception.
                if (freeTiles.Count() == 1)
                {
                    // Check Okey !!!
                    Log.debug("Kazanan El : " + hand.ToString());

                    throw new GameFinishedException(gameState.GetTurn(), hand);
                }

                Tile discarded = freeTiles[0];

                // Check the tile is not joker, discard next free tile
                if (discarded == joker && freeTiles.Count > 1)
                {
                    // Example: with free tiles [joker, 3], the 3 is discarded.
                    discarded = freeTiles[1];
                }

                tileDiscarded = discarded;
                gameState.DiscardTile(index, discarded);
            }

            return tileDiscarded;
        }
        catch (GameFinishedException)
        {
            throw;
        }
    }

    public override string ToString()
    {
        return "Player [index=" + index + "]";
    }
}
