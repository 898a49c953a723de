// Stand-in for System.DirectoryServices.AccountManagement (an Active Directory domain): how
// credentials are sent; the stand-in checks them the same way whatever is asked.
namespace System.DirectoryServices.AccountManagement
{
	[Flags]
	public enum ContextOptions
	{
		Negotiate = 1
	}
}
