namespace Welletec.Pilot.Server.Core
{
	/// <summary>
	/// Names of the directory attributes the server reads an account by.
	/// </summary>
	public class ADAttributesMapping
	{
		public string AccountName { get; set; }
	}
}
