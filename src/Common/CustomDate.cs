using System;

namespace Sellerix.Common
{
	public static class CustomDate
	{
		// Seconds since 1970-01-01 UTC, the unit of every stored time.
		public static int Now
		{
			get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}
	}
}
