/*
 * Exception that carries the finishing player's index and Hand, read back through getPlayerIndex
 * and getHand. No message is passed to the base Exception.
 */
using System;

namespace Okey.Business.simulation
{
	/// <summary>
	/// Bir oyuncu oyunu bitirdiginde atılan exception. 
	/// </summary>
	public class GameFinishedException : Exception {

		private int playerIndex;
		private Hand hand;

		public GameFinishedException(int playerIndex, Hand hand) {
			this.playerIndex = playerIndex;
			this.hand = hand;
		}

		public int getPlayerIndex() {
			return playerIndex;
		}

		public Hand getHand() {
			return hand;
		}
	}
}
