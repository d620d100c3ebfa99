/*
 * Seat arithmetic for four players, wrapping seat 3 to 0 and seat 0 back to 3.
 */
namespace Okey.Business
{
	public class OkeyUtil
	{

		public static int nextTurn(int turn)
		{
			return (turn + 1) % 4;
		}

		public static int previousPlayer(int player)
		{
			if (player == 0)
				return 3;
			else
				return player - 1;

		}
	}
}
