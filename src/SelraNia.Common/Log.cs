/*
 * Writes server errors to standard error, each line stamped with the local time in sortable form.
 */
using System;

namespace SelraNia.Common.Logging
{
	public class Log
	{
		public static InnerLog ServerLog = new InnerLog();

		public class InnerLog
		{
			public void Error(string message, Exception ex) => Console.Error.WriteLine($"{DateTime.Now:s} {message} {ex}");
		}
	}
}
