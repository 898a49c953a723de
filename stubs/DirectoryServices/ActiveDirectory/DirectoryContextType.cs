// Stand-in for System.DirectoryServices.ActiveDirectory (an Active Directory domain).
namespace System.DirectoryServices.ActiveDirectory
{
	public enum DirectoryContextType
	{
		Domain = 0
	}
}
