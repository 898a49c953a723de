/*
 * A disposable authentication context that accepts a client token or a bearer token, reports
 * IsAccepted and can impersonate a user.
 */
using System;
using System.Threading.Tasks;

namespace Welletec.Pilot.DataClasses
{
	public interface IKerberosContext : IDisposable
	{
		bool IsAccepted { get; }
		void Impersonate(IAuthUser user);
		Task AcceptBearerAsync(string bearerToken, IServerAdminManager manager);
		void AcceptToken(byte[] clientToken, out byte[] serverToken, out bool continueNeeded);
	}
}
