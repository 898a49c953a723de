/*
 * Supplies the attribute names used to look up directory accounts.
 */
namespace Welletec.Pilot.Server.Core
{
	public interface IADAttributesMappingManager
	{
		ADAttributesMapping GetADAttributesMapping();
	}
}
