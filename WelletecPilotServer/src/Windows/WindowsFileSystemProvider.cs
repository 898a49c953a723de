/*
 * Builds a tree of file system nodes that is expanded one level per call. A null parent yields the
 * roots: the local computer and, on request, a network group. The local computer expands to ready
 * fixed and network drives, the network group to computers found by NetServerEnum, and a computer
 * to its disk shares found by NetShareEnum. Drives and folders expand to non-system subfolders and
 * to files matching the extension filter. HasChildren is set ahead of time through IsEmpty, so a
 * tree can show expanders without listing children, and write permission comes from allow rules in
 * a directory's ACL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Welletec.Pilot.Core.WinAPI;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Core;

namespace Welletec.Pilot.Server.Windows
{
    public class WindowsFileSystemProvider : IFileSystemProvider
    {
        public IEnumerable<FileSystemNode> GetChildNodes(FileSystemNode node, string fileExtensionFilter, bool showNetworkFolders)
        {
            // A null node stands for the invisible root above the top-level entries.
            if (node == null)
            {
                var result = new List<FileSystemNode>
                             {
                                 new FileSystemNode { Kind = FileSystemNodeKind.LocalComputer, HasChildren = true }
                             };
                if (showNetworkFolders)
                {
                    result.Add(new FileSystemNode { Kind = FileSystemNodeKind.NetworkComputersGroup, HasChildren = true });
                }
                return result;
            }
            // Exceptions raised inside the switch become an empty array; only a Kind that no case
            // handles reaches the InvalidOperationException below.
            try
            {
                switch (node.Kind)
                {
                    case FileSystemNodeKind.LocalComputer:
                        return GetLocalComputerDrives(fileExtensionFilter);
                    case FileSystemNodeKind.NetworkComputersGroup:
                        return GetNetworkComputers();
                    case FileSystemNodeKind.NetworkComputer:
                        // GetSharedFolderNames is an iterator, so ToList forces it and the
                        // per-share ACL reads to run inside this try rather than later in the
                        // caller's loop.
                        return GetNetworkComputerSharedFolders(node).ToList();
                    case FileSystemNodeKind.Folder:
                    case FileSystemNodeKind.Drive:
                        return GetInnerFoldersAndFiles(node, fileExtensionFilter);
                    case FileSystemNodeKind.File:
                        // Files have no children; this exception is caught below, so a file node
                        // yields an empty array.
                        throw new NotSupportedException();
                }
            }
            catch (Exception)
            {
                return new FileSystemNode[0];
            }

            throw new InvalidOperationException();
        }

        private static IEnumerable<FileSystemNode> GetInnerFoldersAndFiles(FileSystemNode node, string fileExtensionFilter)
        {
            var result = new List<FileSystemNode>();

            // GetDirectories runs at once, but Where and Select run only when AddRange enumerates
            // them.
            var folders = new DirectoryInfo(node.Path)
                .GetDirectories()
                .Where(x => (x.Attributes & FileAttributes.System) == 0);
            // A failure reading one folder's ACL propagates to GetChildNodes, and the whole
            // listing comes back empty.
            result.AddRange(folders.Select(folder =>
                            {
                                var hasWritePermissionOnDirectory = GetHasWritePermissionOnDirectory(folder.FullName);
                                return new FileSystemNode
                                {
                                    Name = folder.Name,
                                    Path = folder.FullName,
                                    Kind = FileSystemNodeKind.Folder,
                                    HasWritePermission = hasWritePermissionOnDirectory,
                                    CanBeRenamedOrDeleted = hasWritePermissionOnDirectory,
                                    HasChildren = !IsEmpty(folder.FullName, fileExtensionFilter),
                                };
                            }));
            // The extension test is exact and case-sensitive, dot included: filter ".txt" matches
            // "a.txt" but not "a.TXT".
            var dirFiles = new DirectoryInfo(node.Path)
                .GetFiles()
                .Where(x => ((x.Attributes & FileAttributes.System) == 0) &&
                    (fileExtensionFilter == null || Path.GetExtension(x.Name) == fileExtensionFilter));
            result.AddRange(dirFiles.Select(file => new FileSystemNode
                {
                    Name = file.Name,
                    Path = file.FullName,
                    Kind = FileSystemNodeKind.File,
                    HasChildren = false
                }));
            return result;
        }

        /// <summary>
        /// True as soon as any Allow rule, for whatever account it names, carries every bit of
        /// FileSystemRights.Write. Deny rules are not examined. An unreadable ACL throws, which
        /// callers rely on GetChildNodes to catch.
        /// </summary>
        public static bool GetHasWritePermissionOnDirectory(string path)
        {
            var di = new DirectoryInfo(path);
            var sec = di.GetAccessControl(System.Security.AccessControl.AccessControlSections.Group | System.Security.AccessControl.AccessControlSections.Owner | System.Security.AccessControl.AccessControlSections.Access);

            // Both explicit and inherited rules are listed, with identities given as account
            // names.
            foreach (System.Security.AccessControl.FileSystemAccessRule rule in sec.GetAccessRules(true /*includeExplicit*/, true /*includeInherited*/, typeof(System.Security.Principal.NTAccount)))
            {
                if (rule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow && rule.FileSystemRights.HasFlag(System.Security.AccessControl.FileSystemRights.Write))
                {
                    return true;
                }
            }
            return false;
        }

        private static IEnumerable<FileSystemNode> GetNetworkComputerSharedFolders(FileSystemNode node)
        {
            return GetSharedFolderNames(node.Name).Select(x =>
                                                          {
                                                              // Server FS01 and share Docs give the UNC path
                                                              // \\FS01\Docs.
                                                              var path = string.Format(@"\\{0}\{1}", node.Name, x);
                                                              return new FileSystemNode
                                                                     {
                                                                         Name = x,
                                                                         Path = path,
                                                                         Kind = FileSystemNodeKind.Folder,
                                                                         HasWritePermission = GetHasWritePermissionOnDirectory(path),
                                                                         HasChildren = true
                                                                     };
                                                          });
        }

        private static IEnumerable<FileSystemNode> GetNetworkComputers()
        {
            var computerNames = GetNetworkComputerNames();
            // GetNetworkComputerNames returns null only after an exception; that case becomes an
            // empty list.
            if (computerNames == null)
            {
                return new List<FileSystemNode>();
            }

            return computerNames.Select(x => new FileSystemNode { Name = x, Kind = FileSystemNodeKind.NetworkComputer, HasChildren = true });
        }

        private static IEnumerable<FileSystemNode> GetLocalComputerDrives(string fileExtensionFilter)
        {
            // Removable and optical drives and drives that are not ready are left out; drives get
            // HasWritePermission true without any ACL check.
            return DriveInfo.GetDrives()
                .Where(x => (x.DriveType == DriveType.Fixed || x.DriveType == DriveType.Network) && x.IsReady)
                .Select(drive => new FileSystemNode
                                    {
                                        Name = drive.Name,
                                        Path = drive.Name,
                                        Kind = FileSystemNodeKind.Drive,
                                        HasWritePermission = true,
                                        HasChildren = !IsEmpty(drive.Name, fileExtensionFilter)
                                    });
        }

        /// <summary>
        /// A path that cannot be read counts as empty. With a null extension, every file counts, as
        /// in the file listing.
        /// </summary>
        private static bool IsEmpty(string path, string fileExtension)
        {
            // Any subfolder makes the path count as non-empty, even when none of its own files
            // match the filter.
            if (ContainsFolders(path))
            {
                return false;
            }
            try
            {
                foreach (var file in Directory.EnumerateFiles(path))
                {
                    if (fileExtension == null || Path.GetExtension(file) == fileExtension)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Reads only the first entry instead of listing the whole folder; an unreadable path
        /// counts as having no folders.
        /// </summary>
        private static bool ContainsFolders(string path)
        {
            try
            {
                using (var d = Directory.EnumerateDirectories(path).GetEnumerator())
                {
                    return d.MoveNext();
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static IEnumerable<string> GetNetworkComputerNames()
        {
            var entriesRead = 0;
            var totalEntries = 0;
            var resumeHandle = 0;
            var computerNames = new List<string>();

            var bufPtr = IntPtr.Zero;
            var bufSize = Marshal.SizeOf(typeof(NetApi32.ServerInfo));
            try
            {
                // Level 100 returns name records; -1 asks for a buffer large enough for every
                // entry at once. Any nonzero status returns the empty list.
                var res = NetApi32.NetServerEnum(null, 100, ref bufPtr, -1, ref entriesRead, ref totalEntries, 3 /*workstations or server*/, null, ref resumeHandle);
                
                if (res != 0)
                {
                    return computerNames;
                }

                for (var i = 0; i < entriesRead; i++)
                {
                    // Records lie back to back in one buffer, so record i starts i*bufSize bytes
                    // after bufPtr; for i = 2 that is 2*bufSize.
                    var p = new IntPtr(bufPtr.ToInt64() + (i*bufSize));

                    var serverInfo = (NetApi32.ServerInfo)Marshal.PtrToStructure(p, typeof(NetApi32.ServerInfo));

                    computerNames.Add(serverInfo.name);
                }

                return computerNames;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Runs on every path, including the early return, so the buffer is released once
                // per call.
                NetApi32.NetApiBufferFree(bufPtr);
            }
        }

        /// <summary>
        /// As an iterator, this does nothing until enumerated, and its finally block runs when
        /// enumeration ends or the enumerator is disposed. Level 2 is tried first; status 5, access
        /// denied, leads to a retry at level 1. Only disk shares are yielded.
        /// </summary>
        private static IEnumerable<string> GetSharedFolderNames(string server)
        {
            var entriesRead = 0;
            var totalEntries = 0;
            var resumeHandle = 0;

            var level = 2;
			var bufPtr = IntPtr.Zero;
            try
            {
                var ret = NetApi32.NetShareEnum(server, level, ref bufPtr, -1, ref entriesRead, ref totalEntries, ref resumeHandle);
				if(5 == ret)
				{
					level = 1;// access denied - go down a level and get it again.
					ret = NetApi32.NetShareEnum(server, level, ref bufPtr, -1, ref entriesRead, ref totalEntries, ref resumeHandle);
				}
				if (ret == 0 && entriesRead > 0)
                {
					// The level that succeeded decides which record layout, and so which record
					// size, is used to walk the buffer.
					var structType = 1 == level
						? typeof(NetApi32.ShareInfo1)
						: typeof(NetApi32.ShareInfo2);
					var iStructSize = Marshal.SizeOf(structType);
					var structPtr = bufPtr.ToInt64();

					for (var i = 0; i < entriesRead; i++)
					{
						IntPtr newPtr = new IntPtr(structPtr);
						if (1 == level)
						{
							var svrInfo = (NetApi32.ShareInfo1)Marshal.PtrToStructure(newPtr, structType);

							if (svrInfo.ShareType == NetApi32.ShareType.Disk)
							{
								yield return svrInfo.NetName;
							}
						}
						else // 2
						{
							var svrInfo = (NetApi32.ShareInfo2)Marshal.PtrToStructure(newPtr, structType);

							if (svrInfo.ShareType == NetApi32.ShareType.Disk)
							{
								yield return svrInfo.NetName;
							}
						}
						structPtr += iStructSize;
					}
                }
            }
	        finally
	        {
				// The buffer is freed only when a call allocated one.
				if (IntPtr.Zero != bufPtr) NetApi32.NetApiBufferFree(bufPtr);
            }
        }
    }
}
