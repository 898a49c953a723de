// Stand-in for System.DirectoryServices (an Active Directory domain): a search result's
// properties by name; an absent property gives an empty collection.
using System.Collections.Generic;

namespace System.DirectoryServices
{
	public class ResultPropertyCollection
	{
		private readonly Dictionary<string, object> _properties;

		internal ResultPropertyCollection(Dictionary<string, object> properties)
		{
			_properties = properties;
		}

		public ResultPropertyValueCollection this[string name] =>
			new ResultPropertyValueCollection(_properties.TryGetValue(name, out var value) ? new[] { value } : new object[0]);
	}
}
