// Stand-in for System.DirectoryServices.AccountManagement (an Active Directory domain).
namespace System.DirectoryServices.AccountManagement
{
	public enum ContextType
	{
		Domain = 1
	}
}
