using Okey.Business.util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Okey.Business
{
	/// <summary>
	/// Holds one four-player deal: the face-up tile, the center stack, each seat's hand and each
	/// seat's discard pile, with index 0 always the most recent discard.
	/// </summary>
	public class GameState
	{

		private static System.Random random = new System.Random();

		private List<List<Tile>> discardedTiles;
		private List<List<Tile>> playerTiles;


		// Center
		private List<Tile> tiles;
		private Tile faceUpTile;

		public GameState()
		{
			// The face-up tile must be chosen before shuffling, because the set is built around
			// it: the okey copies and the fake okeys all derive from it.
			faceUpTile = RandomFaceUpTile();
			List<Tile> allTiles = ShuffleTiles(faceUpTile);

			playerTiles = new List<List<Tile>>(4);
			discardedTiles = new List<List<Tile>>(4);

			for (int i = 0; i < 4; i++)
			{
				playerTiles.Add(new List<Tile>());
				discardedTiles.Add(new List<Tile>());
			}

			// Deals round-robin, one tile per seat per pass, so after 14 passes every seat holds
			// 14 tiles and 56 have left the shuffled list.
			for (int i = 0; i < 14; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					Tile tile = allTiles[0];
					allTiles.Remove(tile);
					playerTiles[j].Add(tile);
				}
			}

			// The seat in turn (0 at construction) gets a 15th tile, so that player starts by
			// discarding rather than drawing.
			Tile extraTile = allTiles[0];
			allTiles.Remove(extraTile);
			playerTiles[turn].Add(extraTile);

			Tile joker = GetJoker();
			int index = 0;
			foreach(List<Tile> hand in playerTiles)
			{
				if(hand.Contains(joker))
				{
					Log.info("Player " + index + " okeye sahip");
					Log.info(playerTiles[index].ListTileToString());
				}
				index++;
				
			}
			index = 0;
			foreach(Tile tile in allTiles)
			{
				if(tile.ToString().Contains("*"))
				{
					Log.info(index + ". taş " + tile.ToString() + "");
				}
				index++;
			}

			// Whatever was not dealt becomes the center stack; drawing always takes index 0.
			tiles = allTiles;
		}

		private int turn = 0;

		public static Tile RandomFaceUpTile()
		{
			int color = random.Next(4);
			int value = random.Next(13) + 1;

			return new Tile(value, (Color)color);
		}

		/// <summary>
		/// Yüzü açık taşı alır ve okey taşını genererler. Okey taşını ikiye çoğalttıktan sonra oyundaki taşları karıştırır.
		/// <param name="faceUpTile"> okey taşı</param>
		/// <returns>Karıştırılmış taşlar </returns>
		/// </summary>
		public static List<Tile> ShuffleTiles(Tile faceUpTile)
		{
			// 4 colors x 13 values x 2 copies = 104, minus the face-up tile plus two fake okeys
			// gives 105 in play.
			List<Tile> tiles = new List<Tile>(106);

			Tile joker = Tile.JokerFromFaceUpTile(faceUpTile);

			foreach(Color c in Enum.GetValues(typeof(Color)).Cast<Color>())
			{
				for(int k=1; k<=13; k++)
				{
					if (k == joker.GetValue() && c == joker.GetColor())
					{
						tiles.Add(Tile.Joker(k,c));
						tiles.Add(Tile.Joker(k,c));
					} 
					else 
					{
						tiles.Add(new Tile(k,c));
						tiles.Add(new Tile(k,c));
					}
				}
			}
			// Yüzü açık taşı çıkart.
			tiles.Remove(faceUpTile);

			// Oyuna sahte isim ile iki okey taşı ekle
			tiles.Add(Tile.FalseJokerFromFaceUpTile(faceUpTile));
			tiles.Add(Tile.FalseJokerFromFaceUpTile(faceUpTile));
			
			// Taşları karıştır ve döndür.
			tiles.Shuffle();
			return tiles;
		}

		/// <summary>
		/// Oyuncunun alabileceği üstteki taşı döndürür.
		/// </summary>
		/// <returns>En üstteki taş</returns>
		public Tile TopCenterTile()
		{
			if (tiles.Count <= 0)
				return null;
			else
				return tiles[0];
		}

		/// <summary>
		/// Atan oyuncunun attıgı en üstteki taş.
		/// Sıra onda olmayıp bir sonraki oyuncuda olan taş bu taşı elinde tutabilir.
		/// </summary>
		/// <param name="playerIndex">Taşı atan oyuncunun index</param>
		/// <returns>En üstteki taş</returns>
		public Tile TopDiscardedTileOfPlayer(int playerIndex)
		{
			List<Tile> tiles = discardedTiles[playerIndex];
			if (tiles.Count <= 0)
				return null;
			else
				return tiles[0];
		}

		/// <summary>
		/// Attığı taşı daha önce alabilicek oyuncu için taş.
		/// En üstteki taşı önceki oyuncunun aattığı taş(index = playerIndex - 1)
		/// Oyuncular sırasıyla en üstteki taşları alamaz onlar sadece ortadan taş alabilirler.
		/// </summary>
		/// <param name="playerIndex">attığı taş sadece bir sonraki oyuncu için en üstte kalır başkası alamaz</param>
		/// <returns>En üstteki taş</returns>
		public Tile TopDiscardedTileForPlayer(int playerIndex)
		{
			// Index 0 is the discard the next player may still take; index 1 is what lies under
			// it, which this method returns.
			List<Tile> tiles = discardedTiles[playerIndex];
			if (tiles.Count <= 1)
				return null;
			else
				return tiles[1];
		}

		/// <summary>
		/// Taşları ortadan çeker.
		/// </summary>
		/// <returns>Ortadaki taş</returns>
		/// <exception cref="exception">Ortadan taş alamazsa excepsinon fırlatır.</exception>
		public Tile DrawFromCenterTiles(int turn)
		{
			if (tiles.Count <= 0)
				throw new Exception("Player " + turn + " taş çekemez, ortada taş kalmadı");
			Tile tile = tiles [0];
			tiles.Remove(tiles [0]);
			playerTiles [turn].Add(tile);

			Log.debug("Player " + turn + " ortadan çektiği taş; " + tile);
			return tile;
		}

		/// <summary>
		/// Önceki oyuncunun atmış taşlarını çeker
		/// Oyunu sırayla sadece onden önceki oyuncunun taşını alabilir.
		/// </summary>
		/// <returns>atılmış taş</returns>
		public Tile DrawFromDiscardedTiles(int turn)
		{
			int previousPlayer = OkeyUtil.previousPlayer (turn);
			List<Tile> tiles = discardedTiles[previousPlayer];
			if (tiles.Count <= 0)
				throw new Exception(previousPlayer + " oyuncusunun attığı taş yok");
			Tile tile = tiles[0];
			// Removes only the top discard, so the tile below becomes the new top for the next
			// draw.
			discardedTiles[previousPlayer].RemoveRange(0, 1);
			playerTiles[turn].Add(tile);

			Log.debug("Player " + turn + " atılmış taşlardan " + tile + " çekti");
			return tile;
		}

		/// <summary>
		/// atılmak istenilen taşı atar
		/// bu oyuncunun sahip olmadıgı taş atılamaz
		/// </summary>
		/// <param name="tile"></param>
		public void DiscardTile(int turn ,Tile tile)
		{
			List<Tile> tiles = playerTiles[turn];
			bool removeOk = tiles.Remove(tile);
			if (removeOk)
			{
				// Inserting at the front keeps the newest discard at index 0, which the draw and
				// top-tile methods rely on.
				discardedTiles[turn].Insert(0, tile);
			}
			else
			{
				throw new Exception("Player " + turn + " bu taşa sahip değil; " + tile + ", o yüzden bu taşı atamaz.");
			}

			Log.debug("Player " + turn + " attığı taş " + tile);
			// The turn advances only after a discard that succeeded; an unowned tile throws before
			// this point and leaves the turn as it was.
			this.turn = OkeyUtil.nextTurn (turn);
		}

		/// <summary>
		/// Yerde yüzü açık duran taşa göre okey taşını belirler
		/// </summary>
		/// <returns>Okey taşı</returns>
		public Tile GetJoker()
		{
			return Tile.JokerFromFaceUpTile(faceUpTile);
		}

		/// <summary>
		/// Yerde yüzü açık duran taşa göre Sahte okey taşını belirler
		/// </summary>
		/// <returns>sahte okey taşı</returns>
		public Tile GetFalseJoker()
		{
			return Tile.FalseJokerFromFaceUpTile(faceUpTile);
		}
		
		public List<List<Tile>> GetDiscardedTiles()
		{
			return discardedTiles;
		}

		public List<List<Tile>> GetPlayerTiles()
		{
			return playerTiles;
		}

		public List<Tile> GetTiles()
		{
			return tiles;
		}

		public int GetTilesCount()
		{
			return tiles.Count;
		}

		public Tile GetFaceUpTile()
		{
			return faceUpTile;
		}

		public int GetTurn()
		{
			return turn;
		}

		/// <summary>
		/// Bu metot sadeec Unit test için yazıldı.
		/// Tüm taşların doğru sayıda olduğunu ve kimsede fazla taş olmadıgını denetler
		/// </summary>
		public void CheckValid()
		{
			int sum = tiles.Count();
			foreach (List<Tile> l in playerTiles)
			{
                sum += l.Count();
                // After any completed move every seat holds 14 tiles, or 15 between a draw and a
                // discard.
                if (l.Count() > 15 || l.Count() < 14)
				{
					throw new Exception("Tüm oyuncuların 14 yada 15 taşı olmalıdır. " + playerTiles);
				}
			}

			foreach (List<Tile> l in discardedTiles)
			{
				sum += l.Count();
			}
			sum++; // face up tile
			int expectedSum = 106;
			// Adds 1 for the face-up tile, so a full set counts 106; a sum of up to 107 is still
			// accepted, and a shortfall is never reported.
			if (sum > expectedSum + 1)
			{
				throw new Exception("Oyunda " + sum + " taş var. Olması gereken " + expectedSum);
			}
		}
	}
}
