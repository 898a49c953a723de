// Stand-in for System.DirectoryServices.ActiveDirectory (an Active Directory domain): a domain
// whose accounts are those of the accounts file that AD_ACCOUNTS_FILE names.
using System;

namespace System.DirectoryServices.ActiveDirectory
{
	public class Domain : IDisposable
	{
		private Domain(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public static Domain GetDomain(DirectoryContext context)
		{
			return new Domain(context.Name);
		}

		public DirectoryEntry GetDirectoryEntry()
		{
			return new DirectoryEntry(Name);
		}

		public void Dispose()
		{
		}
	}
}
