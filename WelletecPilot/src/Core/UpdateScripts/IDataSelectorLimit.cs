using System.Collections.Generic;
using System.Threading;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads rows a page at a time.
    /// </summary>
    public interface IDataSelectorLimit<T>
    {
        IEnumerable<T> Select(int limit, int offset, CancellationToken ct);
    }
}
