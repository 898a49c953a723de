/*
 * Exception for denied access, carrying a message and optionally the exception that caused it.
 */
using System;

namespace Welletec.Pilot.DataClasses
{
	public class PilotSecurityAccessDeniedException : Exception
	{
		public PilotSecurityAccessDeniedException(string message)
			: base(message)
		{
		}

		public PilotSecurityAccessDeniedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
