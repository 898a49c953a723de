using System;
using System.Text;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Core;
using Welletec.Pilot.Server.Windows;

namespace Welletec.Pilot.Server.Example
{
	/// <summary>
	/// Does the Pilot server's part (its own program is not in this repository): creates the server
	/// components as the server does and runs one job of them.
	/// </summary>
	public static class Program
	{
		private class AuthUser : IAuthUser
		{
			public string Sid { get; set; }
		}

		public static int Main(string[] args)
		{
			IFileSystemProvider fileSystemProvider = new WindowsFileSystemProvider();
			IWindowsAuth windowsAuth = new WindowsAuth(new ADAttributesMappingManager());
			try
			{
				if (args.Length is 1 or 2 && args[0] == "nodes")
				{
					// A FileSystemNodeKind's name asks for that node's children, as the server hands back a node the client picked.
					var node = args.Length == 1 ? null : Enum.IsDefined(typeof(FileSystemNodeKind), args[1])
						? new FileSystemNode { Kind = Enum.Parse<FileSystemNodeKind>(args[1]) }
						: new FileSystemNode { Kind = FileSystemNodeKind.Folder, Path = args[1] };
					foreach (var child in fileSystemProvider.GetChildNodes(node, null, true))
					{
						Console.WriteLine($"{child.Kind}\t{child.Name}\t{child.Path}\tHasChildren={child.HasChildren}");
					}
					return 0;
				}
				if (args.Length == 3 && args[0] == "auth")
				{
					Console.WriteLine("SID: " + windowsAuth.Auth(args[1], args[2]));
					return 0;
				}
				if (args.Length == 3 && args[0] == "sso")
				{
					using (var context = windowsAuth.CreateKerberosContext())
					{
						context.AcceptToken(Encoding.UTF8.GetBytes(args[1]), out _, out var continueNeeded);
						Console.WriteLine($"Accepted: {context.IsAccepted}, continue needed: {continueNeeded}");
						context.Impersonate(new AuthUser { Sid = args[2] });
						Console.WriteLine("Impersonated");
					}
					return 0;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine($"{e.GetType().Name}: {e.Message}{(e.InnerException == null ? "" : " (" + e.InnerException.Message + ")")}");
				return 1;
			}
			Console.WriteLine("Usage: ServerExample nodes [path | LocalComputer | NetworkComputersGroup] | auth <domain\\login> <password> | sso <client token> <user SID>");
			return 2;
		}
	}
}
