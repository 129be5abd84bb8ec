/*
 * Builds one text block with the exception and then its stack trace.
 */
using System;

namespace CompactHelper
{
	public static class ExtException
	{
		public static string GetStackTrace(this Exception exception)
		{
			return $"Exception:\n{exception}\nStack Trace:\n{exception.StackTrace}";
		}
	}
}
