/*
 * Turns days or weeks into seconds; 3 days gives 3 * 86400 = 259200.
 */
namespace Sellerix.Extensions
{
	public static class IntExtensions
	{
		public static int DaysInSeconds(this int days)
		{
			return days * 24 * 60 * 60;
		}

		public static int WeeksInSeconds(this int weeks)
		{
			return (weeks * 7).DaysInSeconds();
		}
	}
}
