/*
 * Holds two tiles as a fixed pair. Hand counts each pair as two tiles, and ToString prints it as
 * <tile1, tile2>.
 */
namespace Okey.Business
{
	/// <summary>
	/// Kafaları çift olan taş dizisi
	/// </summary>
	public class Pair
	{
		private Tile tile1;
		private Tile tile2;

		public Pair(Tile tile1, Tile tile2)
		{
			this.tile1 = tile1;
			this.tile2 = tile2;
		}

		public Tile getTile1()
		{
			return tile1;
		}

		public Tile getTile2()
		{
			return tile2;
		}

		public override string ToString()
		{
			return "<" + tile1 + ", " + tile2 + ">";
		}
	}
}
