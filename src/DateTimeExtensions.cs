/*
 * Gives midnight of the latest startOfWeek day on or before a date.
 */
using System;

public static class DateTimeExtensions
{
	public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
	{
		// Example: Wednesday (3) minus Sunday (0) gives 3 days back. Sunday minus Monday gives -1,
		// which wraps to 6.
		int diff = dt.DayOfWeek - startOfWeek;
		if (diff < 0)
		{
			diff += 7;
		}

		return dt.AddDays(-1 * diff).Date;
	}
} 
