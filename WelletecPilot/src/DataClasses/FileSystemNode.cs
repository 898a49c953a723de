namespace Welletec.Pilot.DataClasses
{
	/// <summary>
	/// One entry of the server's file system as a client browses it.
	/// </summary>
	public class FileSystemNode
	{
		public string Name { get; set; }
		public string Path { get; set; }
		public FileSystemNodeKind Kind { get; set; }
		public bool HasChildren { get; set; }
		public bool HasWritePermission { get; set; }
		public bool CanBeRenamedOrDeleted { get; set; }
	}
}
