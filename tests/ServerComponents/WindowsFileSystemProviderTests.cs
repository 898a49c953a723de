/*
 * Checks WindowsFileSystemProvider.GetChildNodes on three kinds of parent. A null node gives the
 * root. A network computer whose shares cannot be read gives nothing. A folder of files is listed
 * with and without an extension filter. The folder test builds a temporary directory holding two
 * empty files and removes it in finally. It also calls the provider's private IsEmpty through
 * reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Windows;
using Xunit;

namespace Welletec.Pilot.Tests.ServerComponents
{
	public class WindowsFileSystemProviderTests
	{
		private readonly WindowsFileSystemProvider _provider = new WindowsFileSystemProvider();

		[Fact]
		public void Root_HoldsLocalComputer_AndNetworkGroupOnlyWhenAsked()
		{
			// A null parent gives the root. Without the network flag it holds only LocalComputer.
			// With the flag, NetworkComputersGroup follows, and both report children.
			Assert.Equal(new[] { FileSystemNodeKind.LocalComputer },
				_provider.GetChildNodes(null, null, false).Select(x => x.Kind));
			var nodes = _provider.GetChildNodes(null, null, true).ToList();
			Assert.Equal(new[] { FileSystemNodeKind.LocalComputer, FileSystemNodeKind.NetworkComputersGroup }, nodes.Select(x => x.Kind));
			Assert.All(nodes, x => Assert.True(x.HasChildren));
		}

		[Fact]
		public void NetworkComputerThatCannotBeRead_GivesNoFolders()
		{
			// netapi32 is absent here, so listing the computer's shares fails as a denied share does.
			var computer = new FileSystemNode { Kind = FileSystemNodeKind.NetworkComputer, Name = "server1" };
			// A computer node is found by its Name. A failed share listing gives an empty result
			// rather than an exception.
			Assert.Empty(_provider.GetChildNodes(computer, null, true).ToList());
		}

		[Fact]
		public void FolderOfFiles_ListsEveryFileWithoutFilter_AndMatchingFilesWithOne()
		{
			var folder = Directory.CreateTempSubdirectory().FullName;
			try
			{
				File.WriteAllText(Path.Combine(folder, "a.txt"), "");
				File.WriteAllText(Path.Combine(folder, "b.log"), "");
				var node = new FileSystemNode { Kind = FileSystemNodeKind.Folder, Path = folder };

				var all = _provider.GetChildNodes(node, null, false).OrderBy(x => x.Name).ToList();
				Assert.Equal(new[] { "a.txt", "b.log" }, all.Select(x => x.Name));
				// Each file node's Path is the folder path joined with the file name.
				Assert.Equal(Path.Combine(folder, "a.txt"), all[0].Path);
				Assert.All(all, x => Assert.Equal(FileSystemNodeKind.File, x.Kind));
				// The filter is an extension including its dot. ".log" keeps only b.log, and
				// ".doc" matches nothing.
				Assert.Equal("b.log", Assert.Single(_provider.GetChildNodes(node, ".log", false)).Name);
				Assert.Empty(_provider.GetChildNodes(node, ".doc", false));

				// A listed folder's HasChildren is !IsEmpty. Listing a folder that holds folders stops
				// at DirectoryInfo.GetAccessControl on Linux, so IsEmpty is called here directly.
				var isEmpty = typeof(WindowsFileSystemProvider).GetMethod("IsEmpty", BindingFlags.NonPublic | BindingFlags.Static);
				// IsEmpty takes a folder path and a filter. A null filter counts both files, so
				// the folder is not empty.
				Assert.False((bool)isEmpty.Invoke(null, new object[] { folder, null }));
				Assert.False((bool)isEmpty.Invoke(null, new object[] { folder, ".log" }));
				// With ".doc" no file passes the filter, so the folder counts as empty.
				Assert.True((bool)isEmpty.Invoke(null, new object[] { folder, ".doc" }));
			}
			finally
			{
				// Deletes recursively, so the test files go too, even after a failed assertion.
				Directory.Delete(folder, true);
			}
		}
	}
}
