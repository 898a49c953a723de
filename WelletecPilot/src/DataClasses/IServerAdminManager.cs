/*
 * Declares no members and is only passed to IKerberosContext.AcceptBearerAsync.
 */
namespace Welletec.Pilot.DataClasses
{
	public interface IServerAdminManager
	{
	}
}
