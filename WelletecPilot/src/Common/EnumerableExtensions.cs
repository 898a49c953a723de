using System.Collections.Generic;
using System.Linq;

namespace Welletec.Pilot.Common
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The sequence itself when it is a list already, else a new list of its items.
        /// </summary>
        public static List<T> AsList<T>(this IEnumerable<T> source)
        {
            return source as List<T> ?? source.ToList();
        }
    }
}
