/*
 * Kinds of FileSystemNode, from the local computer and network groups down to single files.
 */
namespace Welletec.Pilot.DataClasses
{
	public enum FileSystemNodeKind
	{
		LocalComputer,
		NetworkComputersGroup,
		NetworkComputer,
		Drive,
		Folder,
		File
	}
}
