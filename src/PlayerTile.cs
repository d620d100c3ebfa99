/*
 * Plain data holder for one tile's value, color and joker flags.
 */
using UnityEngine;
using Okey.Business;

public class PlayerTile : MonoBehaviour {
	public int value;
	public Okey.Business.Color color;
	public bool falseJoker;
	public bool joker;
}
