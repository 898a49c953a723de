// Stand-in for System.DirectoryServices (an Active Directory domain): searches the accounts of
// the root entry's domain. A filter is one term "(attr=value)" or an AND of terms
// "(&(a=x)(b=y))"; values are compared ignoring case, a bare '*' is a wildcard, and escapes such
// as "\2a" are read as RFC 4515 says, so an escaped '*' matches only a literal '*'.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System.DirectoryServices
{
	public class DirectorySearcher : IDisposable
	{
		private static readonly Regex TermRegex = new Regex(@"\(([^()=&|!]+)=((?:[^()\\]|\\[0-9A-Fa-f]{2})*)\)");
		private readonly DirectoryEntry _searchRoot;

		public DirectorySearcher(DirectoryEntry searchRoot)
		{
			_searchRoot = searchRoot;
		}

		public string Filter { get; set; }
		public int PageSize { get; set; }
		public StringCollection PropertiesToLoad { get; } = new StringCollection();

		public SearchResult FindOne()
		{
			var terms = ParseFilter(Filter);
			var account = DirectoryAccounts.Read(_searchRoot.DomainName)
				.FirstOrDefault(a => terms.All(t => a.Attributes.TryGetValue(t.Key, out var value) && value is string text && t.Value.IsMatch(text)));
			if (account == null)
			{
				return null;
			}
			var properties = account.Attributes
				.Where(x => PropertiesToLoad.Count == 0 || PropertiesToLoad.Contains(x.Key))
				.ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
			return new SearchResult(properties);
		}

		private static List<KeyValuePair<string, Regex>> ParseFilter(string filter)
		{
			var body = filter?.Trim() ?? "";
			if (body.StartsWith("(&") && body.EndsWith(")"))
			{
				body = body.Substring(2, body.Length - 3);
			}
			var matches = TermRegex.Matches(body);
			if (matches.Count == 0 || matches.Sum(m => m.Length) != body.Length)
			{
				throw new ArgumentException($"The search filter is invalid: {filter}");
			}
			return matches.Select(m => new KeyValuePair<string, Regex>(m.Groups[1].Value,
					new Regex("^" + string.Join(".*", m.Groups[2].Value.Split('*').Select(x => Regex.Escape(Unescape(x)))) + "$",
						RegexOptions.IgnoreCase | RegexOptions.Singleline)))
				.ToList();
		}

		// "\XX" is one octet of the value's UTF-8 form.
		private static string Unescape(string value)
		{
			var bytes = new List<byte>();
			for (var i = 0; i < value.Length; i++)
			{
				if (value[i] == '\\')
				{
					bytes.Add(Convert.ToByte(value.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
				{
					bytes.AddRange(Encoding.UTF8.GetBytes(value.Substring(i, 1)));
				}
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		public void Dispose()
		{
		}
	}
}
