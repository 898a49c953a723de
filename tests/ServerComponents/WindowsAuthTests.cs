/*
 * Exercises WindowsAuth against an accounts file named by the AD_ACCOUNTS_FILE environment
 * variable. Each test instance writes that file to a temporary path and points the variable at it.
 * Dispose restores the previous value and deletes the file. The tests cover empty or domain-less
 * logins; wrong passwords, unknown users and unknown domains; a '*' in an account name; and the
 * Kerberos context handshake. What a right password yields depends on the platform.
 */
using System;
using System.IO;
using System.Text;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Core;
using Welletec.Pilot.Server.Windows;
using Xunit;

namespace Welletec.Pilot.Tests.ServerComponents
{
	public class WindowsAuthTests : IDisposable
	{
		private const string AccountsVariable = "AD_ACCOUNTS_FILE";
		/// <summary>
		/// Saved so Dispose can put the process-wide variable back to its value before the test.
		/// </summary>
		private readonly string _previousAccountsFile = Environment.GetEnvironmentVariable(AccountsVariable);
		private readonly string _accountsFile = Path.GetTempFileName();
		private readonly WindowsAuth _auth = new WindowsAuth(new ADAttributesMappingManager());

		/// <summary>
		/// Minimal IAuthUser that carries only a SID, for passing to Impersonate.
		/// </summary>
		private class AuthUser : IAuthUser
		{
			public string Sid { get; set; }
		}

		public WindowsAuthTests()
		{
			// "axb" comes first, so an unescaped '*' in "a*b" would find it.
			File.WriteAllLines(_accountsFile, new[]
			{
				"EXAMPLE axb Secret1 S-1-5-21-1-2-3-1001",
				"EXAMPLE a*b Secret2"
			});
			Environment.SetEnvironmentVariable(AccountsVariable, _accountsFile);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable(AccountsVariable, _previousAccountsFile);
			File.Delete(_accountsFile);
		}

		[Fact]
		public void Auth_RightPassword_PassesTheDirectoryChecks()
		{
			if (OperatingSystem.IsWindows())
			{
				Assert.Equal("S-1-5-21-1-2-3-1001", _auth.Auth(@"EXAMPLE\axb", "Secret1"));
			}
			else
			{
				// SecurityIdentifier, which turns objectSid into its string form, is Windows only.
				Assert.Throws<PlatformNotSupportedException>(() => _auth.Auth("axb@example", "Secret1"));
			}
		}

		[Theory]
		[InlineData(null, "Secret1", "login is empty")]
		[InlineData(@"EXAMPLE\axb", "", "password is empty")]
		[InlineData("axb", "Secret1", "login axb is incorrect")]
		public void Auth_IncompleteLogin_IsDenied(string login, string password, string message)
		{
			// Empty logins, empty passwords and logins without a domain part are refused with
			// their own message, before any directory lookup.
			Assert.Equal(message, Assert.Throws<PilotSecurityAccessDeniedException>(() => _auth.Auth(login, password)).Message);
		}

		[Theory]
		[InlineData(@"EXAMPLE\axb", "Secret2")]
		[InlineData(@"EXAMPLE\carol", "Secret1")]
		[InlineData(@"OTHER\axb", "Secret1")]
		public void Auth_WrongPasswordOrUnknownAccount_FailsAtTheDomain(string login, string password)
		{
			// A wrong password, an unknown user and an unknown domain all give the same outer
			// message. The directory's reason is the inner exception.
			var exception = Assert.Throws<PilotSecurityAccessDeniedException>(() => _auth.Auth(login, password));
			Assert.Equal("Authentication via domain failed", exception.Message);
			Assert.Equal("The user name or password is incorrect", exception.InnerException?.Message);
		}

		[Fact]
		public void Auth_AccountNameWithStar_FindsOnlyThatAccount()
		{
			// "a*b" has no objectSid; had its '*' matched "axb", Auth would go on to the SID.
			var exception = Assert.Throws<PilotSecurityAccessDeniedException>(() => _auth.Auth(@"EXAMPLE\a*b", "Secret2"));
			Assert.StartsWith("objectSid is empty", exception.Message);
		}

		[Fact]
		public void Handshake_IsAccepted_ButImpersonateIsRefusedWithoutAWindowsIdentity()
		{
			using (var context = _auth.CreateKerberosContext())
			{
				Assert.False(context.IsAccepted);
				context.AcceptToken(Encoding.UTF8.GetBytes(@"EXAMPLE\axb"), out _, out var continueNeeded);
				Assert.True(context.IsAccepted);
				Assert.False(continueNeeded);
				// Impersonate is expected to fail with the no-SID message, even though the
				// AuthUser carries a Sid.
				var exception = Assert.Throws<PilotSecurityAccessDeniedException>(() => context.Impersonate(new AuthUser { Sid = "S-1-5-21-1-2-3-1001" }));
				Assert.Equal("SSO failed. No SID provided.", exception.Message);
			}
		}
	}
}
