/*
 * Lets the local player drag tiles in the Okey UI. A drag can draw from the player's own get slot
 * or from the center end slot, rearrange or discard bar tiles, or finish the game by dropping onto
 * the end slot. OnBeginDrag looks at the parent slot's tag, the player's tile count and the turn,
 * and records which kind of drag is allowed in three flags. OnDrag and OnEndDrag act only when one
 * of those flags is set. OnEndDrag reads the object under the pointer and either calls game.player
 * to draw, play or win, or puts the tile back. The static itemBeingDragged is shared with Slot,
 * whose OnDrop the event system runs before OnEndDrag for the same release.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Okey.Business;
using Okey.Business.util;


public class DragHandeler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

    /// <summary>
    /// Read by Slot.OnDrop. It is set only while an allowed drag is in progress and is cleared at
    /// the end of the drag unless the game has finished.
    /// </summary>
    public static GameObject itemBeingDragged;
    /// <summary>
    /// Saved together with startParent so that a refused drop can put the tile back where it
    /// started.
    /// </summary>
    Vector3 startPosition;

    Transform startParent;
    bool drawFromDiscarded;
    bool drawFromCenter;
    bool drawFromBarSlot;
    float localx;
    float localy;
    float localz;
    /// <summary>
    /// Enlargement factor while a tile is held: a tile at scale 1 grows to 1.2.
    /// </summary>
    float dragScale = 1.2f;

    Game game;
    /// <summary>
    /// Tile object created in the get slot when a tile is lifted from it. It is destroyed if the
    /// drop is refused and kept when the draw succeeds.
    /// </summary>
    GameObject previousPlayerDiscardedObject;

    public void Start()
    {
        transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        game = GameObject.FindGameObjectWithTag("Game").GetComponent<Game>();
        
    }
    /// <summary>
    /// Changes only the alpha of this tile's Image and keeps its colour. 1 makes the center tile
    /// visible while it is held, and 0 hides it again.
    /// </summary>
    void ChangeAlpha(float alpha)
    {
        Image image = GetComponent<Image>();
        UnityEngine.Color tempColor = image.color;
        tempColor.a = alpha;
        image.color = tempColor;

    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        GameObject parentTileSlot = this.transform.parent.gameObject;
        
       

        // A discard-slot tile can be taken only from the player's own get slot, with 14 tiles
        // (nothing drawn yet), on the player's turn and outside automatic play.
        if (parentTileSlot.tag == "DiscardSlot" && parentTileSlot == game.player.myGetSlot && game.player.myTiles.Count == 14 && game.gameState.GetTurn() == game.player.myIndex && !game.player.playAuto)
        {

            int previousPlayer = OkeyUtil.previousPlayer(game.player.myIndex);
            Tile previousPlayerDiscardedTile = game.gameState.TopDiscardedTileForPlayer(previousPlayer);
            if (previousPlayerDiscardedTile != null)
            {
                
                // Instantiates the previous player's top discard as a new tile object under the
                // get slot.
                previousPlayerDiscardedObject = game.GetTileGameObject(previousPlayerDiscardedTile, game.player.myGetSlot.transform);
            }

            
            drawFromDiscarded = true;

        }
        else
        {
            drawFromDiscarded = false;
        }

        // Bar tiles can be moved at any time outside automatic play, whatever the turn or tile
        // count.
        if(parentTileSlot.tag=="BarSlot" && !game.player.playAuto)
        {
            drawFromBarSlot = true;
        }
        else
        {
            drawFromBarSlot = false;
        }

        // The center tile has the same turn and 14-tile rule as the get slot.
        if (parentTileSlot.tag == "EndSlot" && game.player.myTiles.Count == 14 && game.gameState.GetTurn() == game.player.myIndex && !game.player.playAuto)
        {
            ChangeAlpha(1);
            drawFromCenter = true;
        }
        else
        {
            drawFromCenter = false;
        }

       
        if(drawFromBarSlot || drawFromDiscarded || drawFromCenter)
        {
            // No drag flag is set during automatic play, so a tile is never lifted then and the end
            // drag does nothing.
            if (!game.player.playAuto)
            {
                if (drawFromCenter)
                {
                    AudioSource.PlayClipAtPoint(game.tile3Sound, transform.position);
                }
                else
                {
                    AudioSource.PlayClipAtPoint(game.tile1Sound, transform.position);
                }				

                // Turns off the source slot's grid layout so it does not reposition the lifted
                // tile. At end drag the layout is turned back on for whichever slot then holds the
                // tile.
                this.transform.parent.GetComponent<GridLayoutGroup>().enabled = false;
                itemBeingDragged = gameObject;
                startPosition = transform.position;
                startParent = transform.parent;
                // With raycasts off, pointerCurrentRaycast at the drop reports what lies under the
                // tile instead of the tile itself.
                GetComponent<CanvasGroup>().blocksRaycasts = false;
                BigSize();
                // Takes the tile out of its slot while it is held by moving it under the object
                // tagged Clicked.
                transform.SetParent(GameObject.FindGameObjectWithTag("Clicked").transform);
            }
        }

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (drawFromDiscarded || drawFromBarSlot || drawFromCenter)
        {
            // Follows the pointer in screen coordinates.
            transform.position = Input.mousePosition;
        }

    }

    public void OnEndDrag(PointerEventData eventData)
    {
       


        if (drawFromDiscarded || drawFromBarSlot || drawFromCenter)
        {

			AudioSource.PlayClipAtPoint(game.tile2Sound, transform.position);
            

            // Clears the message on every drop; a refused drop sets it again below.
            game.txtMessage.text = string.Empty;
            game.txtMessageBack.SetActive(false);


            GameObject targetGameObject =eventData.pointerCurrentRaycast.gameObject;

            // Handles a drop on a tile already lying in the player's own discard slot, on the
            // player's turn.
            if (targetGameObject != null && targetGameObject.name == "Tile(Clone)" && targetGameObject.transform.parent != null && targetGameObject.transform.parent.gameObject == game.player.myDiscardSlot && game.gameState.GetTurn() == game.player.myIndex)
            {
                // 15 tiles means a tile has been drawn this turn. The shown discard is destroyed
                // and the dragged tile is played in its place.
                if(game.player.myTiles.Count == 15)
                {
                    Destroy(targetGameObject);
                    game.player.Play(itemBeingDragged.GetComponent<PlayerTile>());
                    itemBeingDragged.transform.SetParent(game.player.myDiscardSlot.transform);
                }
                else
                {
                    // With 14 tiles nothing has been drawn yet, so the drop is refused: a lifted
                    // center tile is hidden, the get-slot copy is removed and the player is asked
                    // to draw.
                    if (drawFromCenter)
                    {
                        ChangeAlpha(0);
                    }
                    if (drawFromDiscarded && previousPlayerDiscardedObject != null)
                    {
                        Destroy(previousPlayerDiscardedObject);
                    }
                    transform.position = startPosition;
                    transform.SetParent(startParent);
                    game.txtMessageBack.SetActive(true);
                    game.txtMessage.text = "Lütfen Bir Taş Çekin";
                }
                
            }
            else if (targetGameObject != null && targetGameObject.tag == "DiscardSlot" && targetGameObject == game.player.myDiscardSlot && game.player.myTiles.Count == 15)
            {
                // Handles a drop on the empty own discard slot after drawing; the source grid
                // layout is turned back on before the tile leaves it.
                startParent.GetComponent<GridLayoutGroup>().enabled = true;
                PlayerTile itemTile = itemBeingDragged.GetComponent<PlayerTile>();


                // A joker shows the sprite of the non-joker tile with the same value and colour.
                // The flag is cleared only for the name lookup and restored before Play.
                if(itemTile.joker)
                {
                    itemTile.joker = false;
                    Tile tileForSprite = new Tile(itemTile.value, itemTile.color, itemTile.falseJoker, itemTile.joker);
                    itemBeingDragged.GetComponent<Image>().sprite = game.tileSprites[Array.IndexOf(game.tileNames, Extension.GetTileName(tileForSprite))];
                    itemTile.joker = true;

                }

                game.player.Play(itemTile);
                
                itemBeingDragged.transform.SetParent(game.player.myDiscardSlot.transform);


            }
            else if (targetGameObject != null && targetGameObject.transform.parent.tag=="EndSlot" && !drawFromCenter && game.gameState.GetTurn() == game.player.myIndex)
            {
                // Handles a drop onto a tile inside the end slot on the player's turn, except for
                // a drag from the center. PlayerWinControl decides whether the hand wins.
                if (game.player.PlayerWinControl())
                {
                    PlayerTile itemTile = itemBeingDragged.GetComponent<PlayerTile>();
                 
                    if(itemTile.joker)
                    {
                        Debug.Log("Player" + game.player.myIndex +" Joker ile Oyunu Bitirdi");
                    }

                    game.player.PlayerWinAndMoneyEarn(itemTile.joker);
                    itemBeingDragged.SetActive(false);
                    // Setting isGameFinished skips the cleanup at the end of the method, so the
                    // hidden tile keeps its drag state.
                    game.isGameFinished = true;
                }
                else
                {
                    if (drawFromDiscarded && previousPlayerDiscardedObject != null)
                    {
                        Destroy(previousPlayerDiscardedObject);
                    }
                    transform.position = startPosition;
                    transform.SetParent(startParent);
                    game.txtMessageBack.SetActive(true);
                    // Chooses the message in this order: not the player's turn, then 14 tiles
                    // meaning nothing drawn yet, otherwise the tiles are badly arranged.
                    if(game.gameState.GetTurn() != game.player.myIndex)
                    {
                        game.txtMessage.text = "Lütfen Sıranızı Bekleyiniz";
                    }
                    else if (game.player.myTiles.Count == 14)
                    {
                        game.txtMessage.text = "Lütfen Bir Taş Çekin";
                    }
                    else
                    {
                        game.txtMessage.text = "Hatalı Taş Dizimi";
                    }
                }
            }
            else if (targetGameObject != null && targetGameObject.tag == "BarSlot")
            {
                // Handles a drop on a bar slot. Slot.OnDrop has already moved the tile there if
                // the slot was empty. A get-slot tile becomes a real draw only with 14 tiles on
                // the player's turn, and a bar-to-bar move needs nothing more.
                if (drawFromDiscarded && game.player.myTiles.Count == 14 && game.gameState.GetTurn() == game.player.myIndex)
                {						
					game.player.DrawFromDiscarded();
                }
                if(drawFromCenter && game.player.myTiles.Count == 14 && game.gameState.GetTurn() == game.player.myIndex)
                { 
                    // The center tile goes back to the end slot hidden, and DrawFromCenter
                    // receives the target bar slot.
                    transform.position = startPosition;
                    transform.SetParent(startParent);
                    ChangeAlpha(0);
                    game.player.DrawFromCenter(targetGameObject);
                }
      
            }
            else
            {
                // Any other target refuses the drop and undoes what OnBeginDrag showed or created.
                if (drawFromCenter)
                {
                    ChangeAlpha(0);
                }
                if(drawFromDiscarded)
                {
                    if(previousPlayerDiscardedObject!=null)
                    {
                        Destroy(previousPlayerDiscardedObject);
                    }

                }

                transform.position = startPosition;
                transform.SetParent(startParent);

                Debug.Log(targetGameObject != null ? targetGameObject.name : "null");
                drawFromBarSlot = false;
                drawFromDiscarded = false;
            }


            // Restores layout, raycasts and size on the tile's current parent, which may be its
            // new slot.
            if (gameObject != null && !game.isGameFinished)
            {
                this.transform.parent.GetComponent<GridLayoutGroup>().enabled = true;
                itemBeingDragged = null;
                GetComponent<CanvasGroup>().blocksRaycasts = true;
                NormalSize();
            }
        }

    }

    /// <summary>
    /// Saves the current scale so NormalSize can restore it, then enlarges by dragScale.
    /// </summary>
    void BigSize()
    {
        localx = transform.localScale.x;
        localy = transform.localScale.y;
        localz = transform.localScale.z;

        transform.localScale = new Vector3(transform.localScale.x * dragScale,
                                           transform.localScale.y * dragScale,
                                           transform.localScale.z * dragScale);
    }

    /// <summary>
    /// Ends at unit scale, the same scale Start sets, because the second assignment replaces the
    /// restored values.
    /// </summary>
    void NormalSize()
    {
        transform.localScale = new Vector3(localx, localy, localz);
        transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
    }
}
