/*
 * A static, non-extension form of the list Frequency count.
 */
namespace Okey.Business.util
{
    using System.Collections.Generic;
    using System.Linq;

    public class Extensions
    {
        public static int Frequency<T>(List<T> list, T item)
        {
            return list.Where(t => t.Equals(item)).Count();
        }
    }
}
