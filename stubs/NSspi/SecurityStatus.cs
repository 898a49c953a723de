// Stand-in for the NSspi library (Windows' SSPI), which no registry serves: the status codes
// the server reads from a handshake step.
namespace NSspi
{
	public enum SecurityStatus : uint
	{
		OK = 0,
		ContinueNeeded = 0x00090312,
		InvalidToken = 0x80090308
	}
}
