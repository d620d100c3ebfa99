/*
 * Drop target for a tile slot: a tile released over a slot with no child is moved into it, and
 * DragHandeler's end drag then finishes the move.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class Slot : MonoBehaviour, IDropHandler {
	
	Game game;
	
	public void Start()
	{
		game = GameObject.FindGameObjectWithTag("Game").GetComponent<Game>();
	}

	public GameObject item{
		get{
			if(transform.childCount > 0){
				return transform.GetChild(0).gameObject;
			}

			return null;
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
		if(!item && DragHandeler.itemBeingDragged){
			DragHandeler.itemBeingDragged.transform.SetParent(transform);
		}
	}
}
