// Stand-in for the NSspi library (Windows' SSPI): the server's own credential for a security
// package such as "Negotiate". It holds no handle; it only names the package.
using System;

namespace NSspi.Credentials
{
	public class ServerCurrentCredential : IDisposable
	{
		public ServerCurrentCredential(string package)
		{
			PackageName = package;
		}

		public string PackageName { get; }

		public void Dispose()
		{
		}
	}
}
