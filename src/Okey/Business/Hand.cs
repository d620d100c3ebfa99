/*
 * Holds a hand split into series (tile lists), pairs and free tiles. The getters return the live
 * collections, so callers change the hand through them. PlayContext builds a copy from AddSerie
 * and a new free-tile list. NumberOfTiles, IsFinished, NumberOfJokers and Contains walk all three
 * groups, while Equals and GetHashCode look only at free tiles and series.
 */
using Okey.Business.util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Okey.Business
{
	/// <summary>
	/// Taşları tutmayı sağlar
	/// </summary>
	public class Hand
	{

		public LinkedList<Pair> GetPairs()
		{
			return pairs;
		}

		public List<Tile> GetFreeTiles()
		{
			return freeTiles;
		}

		/// <summary>
		/// Stores the given list itself, not a copy, so later changes to that list show up in this
		/// hand.
		/// </summary>
		public void SetFreeTiles(List<Tile> freeTiles)
		{
			this.freeTiles = freeTiles;
		}

		public LinkedList<List<Tile>> GetSeries()
		{
			return series;
		}

		/// <summary>
		/// Appends the list reference to the end of series, so the list stays shared with the
		/// caller.
		/// </summary>
		public void AddSerie(List<Tile> serie)
		{
			series.AddLast(serie);
		}

		public int NumberOfTiles()
		{
			int count = freeTiles.Count();
			// Each pair adds 2 without looking at its tiles: series of 3 and 4, three pairs and 2
			// free tiles give 7 + 6 + 2 = 15.
			foreach (List<Tile> l in series) {
				count += l.Count();
			}
			foreach (Pair l in pairs) {
				count += 2;
			}
			return count;
		}

		public override String ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(" Eli :");
			foreach (List<Tile> l in series)
			{
				builder.Append (l.ListTileToString ()).Append(", ");
			}

			if (pairs.Count > 1)
			{
				
				builder.Append(String.Join(", ", pairs));
			}
			builder.Append(" Boştakiler-> ").Append(freeTiles.ListTileToString());

			return builder.ToString();
		}

		public override int GetHashCode()
		{
			// Pairs take no part: the result is 31 * (31 + hash of freeTiles) + hash of series.
			int prime = 31;
			int result = 1;
			result = prime * result + ((freeTiles == null) ? 0 : freeTiles.GetHashCode());
			result = prime * result + ((series == null) ? 0 : series.GetHashCode());
			return result;
		}
		 
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			Hand other = (Hand) obj;
			if (freeTiles == null) {
				if (other.freeTiles != null)
					return false;
			}
			else if (!freeTiles.Equals(other.freeTiles))
				return false;
			if (series == null) {
				if (other.series != null)
					return false;
			} else {

				// Each serie of this hand has to be found in other.series through Contains, which
				// uses the lists' own Equals. Pairs are not compared.
				foreach (List<Tile> l in series)
				{
					if ( !other.series.Contains(l) )
					{
						return false;
					}
				}
				return true;
			}
			return true;
		}

		private List<Tile> freeTiles = new List<Tile> ();
		private LinkedList<List<Tile>> series = new LinkedList<List<Tile>> ();
		private LinkedList<Pair> pairs = new LinkedList<Pair> ();

		/// <summary>
		/// Sadece unit test için tasarlandı.
		/// Bittiğinde 14 taşı ve 1 boş taşı olabilir.
		/// </summary>
		public bool IsFinished()
		{
			// Counts tiles across all groups: 14 in series or pairs plus the single free tile
			// checked next.
			if (NumberOfTiles() != 15)
			{
				return false;
			}
			if (freeTiles.Count != 1)
			{
				return false;
			}
			return true;
		}

		public int NumberOfJokers(Tile joker)
		{
			// Counts okey tiles in the free tiles, the series and the pairs.
			int count = freeTiles.Frequency(joker);
			foreach (List<Tile> l in series)
			{
				count += l.Frequency(joker);
			}
			foreach (Pair p in pairs)
			{
				count += new List<Tile> { p.getTile1(), p.getTile2() }.Frequency(joker);
			}
			return count;
		}

		/// <summary>
		/// Elde bu taşın olup olmadıgını denetler
		/// </summary>
		public bool Contains(Tile tile)
		{
			foreach(Tile t in freeTiles)
			{
				if(tile.Equals(t))
				{
					return true;
				}
			}
			foreach (List<Tile> l in series)
			{
				foreach(Tile t in l)
				{
					if(tile.Equals(t))
					{
						return true;
					}
				}
			}
			foreach(var pair in pairs)
			{
				if(tile.Equals(pair.getTile1()) || tile.Equals(pair.getTile2()))
				{
					return true;
				}
			}
				
			return false;
		}

	}
}
