/*
 * Checks a domain login and password and returns the user's SID as text. The login is split into
 * domain and user name, and the credentials are checked against that domain. The domain directory
 * is then searched for a person whose mapped account-name attribute equals the escaped user name,
 * and that entry's objectSid bytes are turned into SID text. Every failure along the way raises
 * PilotSecurityAccessDeniedException. The class also hands out new KerberosContext instances for
 * the Negotiate handshake.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using System.Text;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Core;

namespace Welletec.Pilot.Server.Windows
{
	public class WindowsAuth : IWindowsAuth
	{
		private readonly IADAttributesMappingManager _adAttributesMappingManager;

		public WindowsAuth(IADAttributesMappingManager adAttributesMappingManager)
		{
			_adAttributesMappingManager = adAttributesMappingManager;
		}

		public string Auth(string login, string password)
		{
			if (string.IsNullOrEmpty(login))
			{
				throw new PilotSecurityAccessDeniedException("login is empty");
			}

			if (string.IsNullOrEmpty(password))
			{
				throw new PilotSecurityAccessDeniedException("password is empty");
			}

			string domainName;
			string userName;
			if (!ParseLogin(login, out domainName, out userName))
			{
				throw new PilotSecurityAccessDeniedException($"login {login} is incorrect");
			}

			// Credentials are checked before any directory lookup, so the search runs only for a
			// valid login.
			using (var context = new PrincipalContext(ContextType.Domain, domainName))
			{
				if (!context.ValidateCredentials(userName, password, ContextOptions.Negotiate))
				{
					throw new PilotSecurityAccessDeniedException("Authentication via domain failed",
						new PilotSecurityAccessDeniedException("The user name or password is incorrect"));
				}
			}

			using (var domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, domainName)))
			{
				using (var entry = domain.GetDirectoryEntry())
				{
					using (var searcher = new DirectorySearcher(entry))
					{
						var mapping = _adAttributesMappingManager.GetADAttributesMapping();

						// Because the user name is escaped, an input such as a*b becomes a\2ab and
						// matches literally rather than as a wildcard.
						searcher.Filter = $"(&(objectClass=user)(objectCategory=person)({mapping.AccountName}={EscapeLdapFilterValue(userName)}))";
						searcher.PageSize = 1;
						searcher.PropertiesToLoad.Add("objectSid");

						var result = searcher.FindOne();
						if (result == null)
						{
							throw new PilotSecurityAccessDeniedException($"Unable to find user by {mapping.AccountName}={userName}");
						}

						// Null when the entry has no objectSid or its value is not a byte array.
						var objectSid = GetPropertyValue<byte[]>(result, "objectSid");
						if (objectSid == null)
						{
							throw new PilotSecurityAccessDeniedException($"objectSid is empty {searcher.Filter}");
						}
						// Offset 0 reads the binary SID from the start of the array; ToString
						// gives the S-1-... form.
						var identitySid = new SecurityIdentifier(objectSid, 0);
						return identitySid.ToString();
					}
				}
			}
		}

		public IKerberosContext CreateKerberosContext()
		{
			return new KerberosContext();
		}

		private static bool ParseLogin(string login, out string domainName, out string userName)
		{
			if (login.Contains(@"\"))
			{
				var strings = login.Split('\\');
				domainName = strings[0];
				userName = strings[1];
				return true;
			}
			if (login.Contains(@"@"))
			{
				var strings = login.Split('@');
				domainName = strings[1];
				userName = strings[0];
				return true;
			}
			domainName = null;
			userName = null;

			return false;
		}

		/// <summary>
		/// Replaces the five characters that are special in LDAP filter values with a backslash and
		/// their two-digit hex code, so "a(b)" becomes "a\28b\29".
		/// </summary>
		private static string EscapeLdapFilterValue(string value)
		{
			if (value == null)
			{
				return null;
			}
			var builder = new StringBuilder();
			foreach (var c in value)
			{
				switch (c)
				{
					case '\\':
						builder.Append(@"\5c");
						break;
					case '*':
						builder.Append(@"\2a");
						break;
					case '(':
						builder.Append(@"\28");
						break;
					case ')':
						builder.Append(@"\29");
						break;
					case '\0':
						builder.Append(@"\00");
						break;
					default:
						builder.Append(c);
						break;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Returns the property's first value cast to T, or null when there is no result, the
		/// property has no values, or the value is of another type.
		/// </summary>
		private static T GetPropertyValue<T>(SearchResult result, string propertyName) where T : class
		{
			if (result == null)
			{
				return null;
			}
			var resultPropertyValueCollection = result.Properties[propertyName];
			if (resultPropertyValueCollection.Count == 0) return null;
			return resultPropertyValueCollection[0] as T;
		}
	}
}
