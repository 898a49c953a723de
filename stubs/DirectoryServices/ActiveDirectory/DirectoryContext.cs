// Stand-in for System.DirectoryServices.ActiveDirectory (an Active Directory domain): names the
// domain to open.
namespace System.DirectoryServices.ActiveDirectory
{
	public class DirectoryContext
	{
		public DirectoryContext(DirectoryContextType contextType, string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
