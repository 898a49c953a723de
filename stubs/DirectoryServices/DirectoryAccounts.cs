// Stand-in for an Active Directory domain (System.DirectoryServices throws
// PlatformNotSupportedException on Linux): the domain's accounts, read from the text file that
// the environment variable AD_ACCOUNTS_FILE names. One account a line:
//   domain account-name password [objectSid as S-1-...]
// Fields are separated by white space; a line starting with '#' is a comment.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.DirectoryServices
{
	internal class DirectoryAccount
	{
		public string Domain;
		public string AccountName;
		public string Password;
		public Dictionary<string, object> Attributes;
	}

	internal static class DirectoryAccounts
	{
		public const string FileVariable = "AD_ACCOUNTS_FILE";

		public static IEnumerable<DirectoryAccount> Read(string domain)
		{
			var path = Environment.GetEnvironmentVariable(FileVariable);
			if (string.IsNullOrEmpty(path))
			{
				throw new InvalidOperationException($"The domain is not reachable: {FileVariable} names no accounts file");
			}
			return File.ReadAllLines(path)
				.Select(x => x.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
				.Where(x => x.Length >= 3 && !x[0].StartsWith("#") && string.Equals(x[0], domain, StringComparison.OrdinalIgnoreCase))
				.Select(x =>
				{
					var attributes = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
					{
						{ "objectClass", "user" },
						{ "objectCategory", "person" },
						{ "sAMAccountName", x[1] }
					};
					if (x.Length > 3)
					{
						attributes.Add("objectSid", ParseSid(x[3]));
					}
					return new DirectoryAccount { Domain = x[0], AccountName = x[1], Password = x[2], Attributes = attributes };
				})
				.ToList();
		}

		// Binary form of a SID: revision, count of sub-authorities, a 48-bit big-endian authority,
		// then each sub-authority as 32-bit little-endian.
		private static byte[] ParseSid(string sid)
		{
			var parts = sid.Split('-');
			if (parts.Length < 3 || !string.Equals(parts[0], "S", StringComparison.OrdinalIgnoreCase))
			{
				throw new FormatException($"Not a SID: {sid}");
			}
			var result = new List<byte> { byte.Parse(parts[1]), (byte)(parts.Length - 3) };
			var authority = ulong.Parse(parts[2]);
			for (var shift = 40; shift >= 0; shift -= 8)
			{
				result.Add((byte)(authority >> shift));
			}
			foreach (var part in parts.Skip(3))
			{
				result.AddRange(BitConverter.GetBytes(uint.Parse(part)));
			}
			return result.ToArray();
		}
	}
}
