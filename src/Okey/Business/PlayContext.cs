using Okey.Business.util;
using Okey.Business.simulation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Okey.Business
{
	public class PlayContext
	{

		public List<Hand> hands = new List<Hand>();
		public Hand currentHand = new Hand();
		
		public void packCurrentHand()
		{
			// Goes through Hand.Equals, so a hand counted as equal to one already stored is not
			// added. A copy is stored; the current hand is kept for the rest of the search.
			if (! hands.Contains (currentHand))
			{
				Hand copy = new Hand();
				foreach (List<Tile> serie in currentHand.GetSeries())
				{
					copy.AddSerie(serie);
				}
				copy.SetFreeTiles(new List<Tile>(currentHand.GetFreeTiles()));
				hands.Add(copy);
			}
		}
	}
}
