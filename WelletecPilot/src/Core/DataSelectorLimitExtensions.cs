using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welletec.Pilot.Core.UpdateScripts;

namespace Welletec.Pilot.Core
{
    public static class DataSelectorLimitExtensions
    {
        public const int PageSize = 1000;

        /// <summary>
        /// Gives every row of the selector, reading page after page until a page comes back short.
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(this IDataSelectorLimit<T> selector, CancellationToken ct)
        {
            for (var offset = 0; ; offset += PageSize)
            {
                var page = selector.Select(PageSize, offset, ct).ToList();
                foreach (var item in page)
                    yield return item;
                if (page.Count < PageSize)
                    yield break;
            }
        }
    }
}
