namespace Welletec.Pilot.Server.Core
{
	/// <summary>
	/// The domain's standard mapping: an account is found by its sAMAccountName.
	/// </summary>
	public class ADAttributesMappingManager : IADAttributesMappingManager
	{
		public ADAttributesMapping GetADAttributesMapping()
		{
			return new ADAttributesMapping { AccountName = "sAMAccountName" };
		}
	}
}
