/*
 * Writes each message to the console with its UTC time in sortable form and its level. Only w runs
 * its text through string.Format, so i and e print braces as given.
 */
using System;

namespace Sellerix.Logger
{
	public static class Log
	{
		public static void i(string message)
		{
			Write("INFO", message);
		}

		public static void w(string format, params object[] args)
		{
			Write("WARN", string.Format(format, args));
		}

		public static void e(string message)
		{
			Write("ERROR", message);
		}

		public static void e(Exception exception)
		{
			Write("ERROR", exception.ToString());
		}

		private static void Write(string level, string message)
		{
			Console.WriteLine("{0} [{1}] {2}", DateTime.UtcNow.ToString("s"), level, message);
		}
	}
}
