/*
 * Lists a file system node's children, filtered by file extension, with network folders shown
 * optionally.
 */
using System.Collections.Generic;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.Server.Core
{
	public interface IFileSystemProvider
	{
		IEnumerable<FileSystemNode> GetChildNodes(FileSystemNode node, string fileExtensionFilter, bool showNetworkFolders);
	}
}
