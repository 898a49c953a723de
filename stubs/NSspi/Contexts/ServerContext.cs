// Stand-in for the NSspi library (Windows' SSPI Negotiate package), which no registry serves and
// which needs Windows. The handshake is plain: a client token is the UTF-8 name of the user, such
// as "CORP\alice"; it completes in one step and gives back that user as a plain, non-Windows
// identity. No ticket is checked and no Windows identity is made.
using System;
using System.Security.Principal;
using System.Text;
using NSspi.Credentials;

namespace NSspi.Contexts
{
	public class ServerContext : IDisposable
	{
		private readonly ServerCurrentCredential _credential;
		private IIdentity _remoteIdentity;
		private bool _disposed;

		public ServerContext(ServerCurrentCredential credential, ContextAttrib requestedAttribs, bool impersonationEnabled)
		{
			_credential = credential;
		}

		public SecurityStatus AcceptToken(byte[] clientToken, out byte[] serverToken)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(nameof(ServerContext));
			}
			serverToken = null;
			var userName = clientToken == null ? "" : Encoding.UTF8.GetString(clientToken).Trim();
			if (userName.Length == 0 || userName.IndexOfAny(new[] { '\0', '\r', '\n' }) >= 0)
			{
				return SecurityStatus.InvalidToken;
			}
			_remoteIdentity = new GenericIdentity(userName, _credential.PackageName);
			serverToken = new byte[0];
			return SecurityStatus.OK;
		}

		/// <summary>
		/// The client's identity once the handshake is complete, else null.
		/// </summary>
		public IIdentity GetRemoteIdentity()
		{
			return _remoteIdentity;
		}

		public void Dispose()
		{
			_disposed = true;
			_remoteIdentity = null;
		}
	}
}
