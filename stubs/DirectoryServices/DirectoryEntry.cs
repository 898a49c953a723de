// Stand-in for System.DirectoryServices (an Active Directory domain): the entry of a domain,
// the root that a DirectorySearcher searches.
using System;

namespace System.DirectoryServices
{
	public class DirectoryEntry : IDisposable
	{
		internal DirectoryEntry(string domainName)
		{
			DomainName = domainName;
		}

		internal string DomainName { get; }

		public void Dispose()
		{
		}
	}
}
