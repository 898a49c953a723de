/*
 * An authenticated user, exposed only through its Sid string.
 */
namespace Welletec.Pilot.DataClasses
{
	public interface IAuthUser
	{
		string Sid { get; }
	}
}
