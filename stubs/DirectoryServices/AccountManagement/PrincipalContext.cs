// Stand-in for System.DirectoryServices.AccountManagement (an Active Directory domain): checks a
// user's password against the accounts file that AD_ACCOUNTS_FILE names.
using System;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
	public class PrincipalContext : IDisposable
	{
		private readonly string _name;

		public PrincipalContext(ContextType contextType, string name)
		{
			_name = name;
		}

		public bool ValidateCredentials(string userName, string password, ContextOptions options)
		{
			return DirectoryAccounts.Read(_name).Any(x =>
				string.Equals(x.AccountName, userName, StringComparison.OrdinalIgnoreCase) && x.Password == password);
		}

		public void Dispose()
		{
		}
	}
}
