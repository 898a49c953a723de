// Stand-in for System.DirectoryServices (an Active Directory domain): the values of one property.
namespace System.DirectoryServices
{
	public class ResultPropertyValueCollection
	{
		private readonly object[] _values;

		internal ResultPropertyValueCollection(object[] values)
		{
			_values = values;
		}

		public int Count => _values.Length;

		public object this[int index] => _values[index];
	}
}
