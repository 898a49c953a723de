// Stand-in for System.DirectoryServices (an Active Directory domain): one account found, with
// the properties the search loaded.
using System.Collections.Generic;

namespace System.DirectoryServices
{
	public class SearchResult
	{
		internal SearchResult(Dictionary<string, object> properties)
		{
			Properties = new ResultPropertyCollection(properties);
		}

		public ResultPropertyCollection Properties { get; }
	}
}
