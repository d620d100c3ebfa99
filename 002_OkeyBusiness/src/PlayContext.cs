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
			// added, and the current hand is then kept for further use instead of being replaced.
			if (! hands.Contains (currentHand))
			{
				hands.Add(currentHand);
				currentHand = new Hand();
			}
		}
	}
}
