/*
 * Wraps a script or conditional failure, keeping the cause as InnerException.
 */
using System;

namespace Onyx
{
	public class ScriptException : Exception
	{
		public ScriptException(Exception innerException) : base("Failed to execute script or conditional.", innerException) { }
	}
}
