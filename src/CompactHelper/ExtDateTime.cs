/*
 * Date helpers: seconds since a local-time epoch, and the Monday that starts the week.
 */
using System;

namespace CompactHelper
{
	public static class ExtDateTime
	{
		public static int GetUnixTime(this DateTime dateTime)
		{
			// The epoch is local midnight, so the count depends on the time zone.
			return (int)(dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local)).TotalSeconds;
		}

		public static DateTime StartOfWeek(this DateTime dateTime)
		{
			// Weeks start on Monday: Sunday (0) gives -1, then 6, stepping back six days.
			int startValue = (int)dateTime.DayOfWeek - 1;
			if (startValue < 0) { startValue += 7; }
			return dateTime.AddDays((-1) * startValue).Date;
		}
	}
}
