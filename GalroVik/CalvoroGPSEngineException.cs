/*
 * Exception thrown when the native engine rejects a request, optionally wrapping an inner cause.
 */
using System;

namespace GalroVik
{
	public class CalvoroGPSEngineException : Exception
	{
		public CalvoroGPSEngineException(string message) : base(message)
		{
		}

		public CalvoroGPSEngineException(string message, Exception exception) : base(message, exception)
		{
		}
	}
}
