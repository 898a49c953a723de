/*
 * Declares P/Invoke signatures and sequential Unicode structs whose field order mirrors the native
 * SERVER_INFO_100, SHARE_INFO_1 and SHARE_INFO_2 layouts. An enumeration call hands back a buffer
 * pointer and an entry count, the entries are read from that buffer as these structs, and the
 * buffer is then released with NetApiBufferFree.
 */
using System;
using System.Runtime.InteropServices;

namespace Welletec.Pilot.Core.WinAPI
{
	/// <summary>
	/// Declarations of netapi32.dll (Windows only) for listing network computers and their shares.
	/// </summary>
	public static class NetApi32
	{
		public enum ShareType : uint
		{
			Disk = 0
		}

		// SERVER_INFO_100
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct ServerInfo
		{
			public int platform_id;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string name;
		}

		// SHARE_INFO_1
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct ShareInfo1
		{
			[MarshalAs(UnmanagedType.LPWStr)]
			public string NetName;
			public ShareType ShareType;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string Remark;
		}

		// SHARE_INFO_2
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct ShareInfo2
		{
			[MarshalAs(UnmanagedType.LPWStr)]
			public string NetName;
			public ShareType ShareType;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string Remark;
			public int Permissions;
			public int MaxUses;
			public int CurrentUses;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string Path;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string Password;
		}

		/// <summary>
		/// Level 100 fills bufPtr with ServerInfo entries, entriesRead tells how many to read, and
		/// a return value of 0 means success.
		/// </summary>
		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		public static extern int NetServerEnum(string serverName, int level, ref IntPtr bufPtr, int prefMaxLen,
			ref int entriesRead, ref int totalEntries, int serverType, string domain, ref int resumeHandle);

		/// <summary>
		/// Levels 1 and 2 match ShareInfo1 and ShareInfo2, and resumeHandle lets a later call
		/// continue the enumeration.
		/// </summary>
		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		public static extern int NetShareEnum(string serverName, int level, ref IntPtr bufPtr, int prefMaxLen,
			ref int entriesRead, ref int totalEntries, ref int resumeHandle);

		/// <summary>
		/// Read every entry before this call, since it frees the buffer that the structs were read
		/// from.
		/// </summary>
		[DllImport("netapi32.dll")]
		public static extern int NetApiBufferFree(IntPtr buffer);
	}
}
