using Okey.Business.simulation;
using Okey.Business.util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Okey.Business
{
	/// <summary>
	/// İki hand nesnesinin hangisinin daha iyi olduğunu denetler
	/// Çok iyi olanın en yakın sonucu oluşturma faktörü yüksektir.
	/// -1  h1 >  h2
	/// 0 ise hem h1 hem o h2  iyi
	///  1 ise h1 < h2
	/// </summary>
	public class HandComparator : IComparer<Hand> {

		private Tile joker;

		/// <summary>
		/// Oyunun okey taşı ile başlatılmalıdır.
		/// </summary>
		public HandComparator(Tile joker)
		{
			this.joker = joker;
		}
		
		/// <summary>
		/// Sorting with this puts better hands first: fewer free tiles wins, and on a tie, more
		/// okey tiles wins.
		/// </summary>
		public int Compare(Hand h1, Hand h2)
		{
			int free1 = h1.GetFreeTiles().Count();
			int free2 = h2.GetFreeTiles().Count();

			if (free1 < free2)
			{
				return -1;
			}
			else if (free1 > free2)
			{
				return 1;
			}

			int joker1 = h1.NumberOfJokers(joker);
			int joker2 = h2.NumberOfJokers(joker);

			if (joker1 > joker2)
			{
				Log.info("h1 *  : " + h1);
				Log.info("h2 : " + h2);
				return -1;
			} 
			else if (joker1 < joker2)
			{
				Log.info("h1 : " + h1);
				Log.info("h2 * : " + h2);
				return 1;
			} else
			{
				return 0;
			}
		}
	}
}
