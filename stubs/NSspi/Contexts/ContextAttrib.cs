// Stand-in for the NSspi library (Windows' SSPI): the context flags a server asks for.
using System;

namespace NSspi.Contexts
{
	[Flags]
	public enum ContextAttrib
	{
		Delegate = 0x1,
		MutualAuth = 0x2,
		ReplayDetect = 0x4,
		SequenceDetect = 0x8,
		Confidentiality = 0x10,
		AcceptIntegrity = 0x20000
	}
}
