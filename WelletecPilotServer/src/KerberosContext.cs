/*
 * Serves the server side of a Negotiate (SSPI) handshake. The constructor takes the process's
 * current credential and opens a server context that requires delegation, mutual authentication,
 * replay and sequence detection, confidentiality and integrity. AcceptToken is called once per
 * client token, returning a reply token until the status is OK, which sets IsAccepted. Impersonate
 * then checks the SID of the authenticated remote identity against the given user's SID, throwing
 * access denied when it is missing or differs.
 */
using System;
using System.Security.Principal;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using NSspi.Contexts;
using NSspi.Credentials;

namespace Welletec.Pilot.Server
{
	public class KerberosContext : IKerberosContext
	{
		readonly ServerCurrentCredential _credential;
		readonly ServerContext _context;

		public KerberosContext()
		{
			_credential = new ServerCurrentCredential("Negotiate");
			var requiredAttributes = ContextAttrib.Delegate |
									 ContextAttrib.MutualAuth |
									 ContextAttrib.ReplayDetect |
									 ContextAttrib.SequenceDetect |
									 ContextAttrib.Confidentiality |
									 ContextAttrib.AcceptIntegrity;
			_context = new ServerContext(_credential, requiredAttributes, true);
		}

		public bool IsAccepted { get; private set; }

		public void Impersonate(IAuthUser user)
		{
			var sid = GetSid();
			if (sid == null)
			{
				throw new PilotSecurityAccessDeniedException("SSO failed. No SID provided.");
			}
			// SIDs are compared ignoring case, so "s-1-5-..." matches "S-1-5-...".
			if (!string.Equals(sid, user.Sid, StringComparison.InvariantCultureIgnoreCase))
			{
				throw new PilotSecurityAccessDeniedException("SSO failed. SID mismatch.\nUser SID:" + user.Sid);
			}
		}

		public Task AcceptBearerAsync(string bearerToken, IServerAdminManager manager)
		{
			return Task.CompletedTask;
		}

		public void AcceptToken(byte[] clientToken, out byte[] serverToken, out bool continueNeeded)
		{
			var status = _context.AcceptToken(clientToken, out serverToken);
			// Recomputed on every call, so any later status other than OK clears IsAccepted again.
			IsAccepted = status == NSspi.SecurityStatus.OK;
			continueNeeded = status == NSspi.SecurityStatus.ContinueNeeded;
		}

		private string GetSid()
		{
			return _context.GetRemoteIdentity() is WindowsIdentity windowsIdentity ? windowsIdentity.User?.Value : null;
		}

		public void Dispose()
		{
			_credential?.Dispose();
			_context?.Dispose();
		}
	}
}
