/*
 * Checks a login and password, and creates Kerberos contexts.
 */
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.Server.Core
{
	public interface IWindowsAuth
	{
		string Auth(string login, string password);
		IKerberosContext CreateKerberosContext();
	}
}
