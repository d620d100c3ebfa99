using UnityEngine;
using System;

/// <summary>
/// Static wrappers around PlayerPrefs; each setting is read with a fixed default when its key has
/// never been written.
/// </summary>
public class PlayerProfile : MonoBehaviour 
{

	private static string playerPhoto = "playerPhoto";
	private static string playerCash = "playerCash";
	private static string playerName = "playerName";
	private static string playerRoom = "playerRoom";
	private static string playerBackround = "playerBackround";
	private static string facebookShare = "facebookShare";
	private static string lastBonusDate = "lastBonusDate";

	public static string PlayerName
	{
		get
		{
			// A name that was never saved reads as "Misafir".
			return PlayerPrefs.GetString(playerName, "Misafir");
		}
	}

	public static int PlayerBackround
	{
		get
		{
			return PlayerPrefs.GetInt(playerBackround, 0);
		}
	}
	
	public static int PlayerAvatar
	{
		get
		{
			return PlayerPrefs.GetInt(playerPhoto, 0);
		}
	}

	public static int PlayerCash
	{
		get
		{
			return PlayerPrefs.GetInt(playerCash, 0);
		}
	}

	public static int FacebookShare
	{
		get
		{
			// FacebookShare and PlayerRoom default to 1, while the other ints default to 0.
			return PlayerPrefs.GetInt(facebookShare, 1);
		}
	}

	public static int PlayerRoom
	{
		get
		{
			return PlayerPrefs.GetInt(playerRoom, 1);
		}
	}

	public static DateTime LastBonusDate
	{
		get
		{
			// With no saved date this returns two days before now. Both the stored and the default
			// string use the current culture's format, and Convert.ToDateTime throws if that
			// format changes between a write and a read.
			return Convert.ToDateTime(PlayerPrefs.GetString(lastBonusDate, DateTime.Now.AddDays(-2).ToString()));
		}
	}

	/// <summary>
	/// Sets the name of the player.
	/// </summary>
	/// <param name="name">Name.</param>
	public static void SetPlayerName(string name)
	{
		PlayerPrefs.SetString(playerName, name);
	}

	
	/// <summary>
	/// Sets the player backround.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void SetPlayerBackround(int id)
	{
		PlayerPrefs.SetInt(playerBackround, id);
	}

	
	/// <summary>
	/// Sets the player avatar.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void SetPlayerAvatar(int id)
	{
		PlayerPrefs.SetInt(playerPhoto, id);
	}

	
	/// <summary>
	/// Sets the player cash.
	/// </summary>
	/// <param name="cash">Cash.</param>
	public static void SetPlayerCash(int cash)
	{
		PlayerPrefs.SetInt(playerCash, cash);
	}

	
	/// <summary>
	/// Sets the facebook share.
	/// </summary>
	/// <param name="enabled">Enabled.</param>
	public static void SetFacebookShare(int enabled)
	{
		PlayerPrefs.SetInt(facebookShare, enabled);
	}

	
	/// <summary>
	/// Sets the player room.
	/// </summary>
	/// <param name="room">Room.</param>
	public static void SetPlayerRoom(int room)
	{
		PlayerPrefs.SetInt(playerRoom, room);
	}


	/// <summary>
	/// Sets the last bonus date.
	/// </summary>
	/// <param name="date">Date.</param>
	public static void SetLastBonusDate(DateTime date)
	{
		// Stored as a culture-formatted string, which the LastBonusDate getter parses back.
		PlayerPrefs.SetString(lastBonusDate, date.ToString());
	}
}
