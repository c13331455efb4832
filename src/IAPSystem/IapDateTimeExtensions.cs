namespace IAPSystem
{
	public static class IapDateTimeExtensions
	{
		/// <summary>
		/// Seconds from 1970-01-01 to the date as it reads, with no time-zone conversion, the way
		/// UnixTime.GetNowTimeLocal counts the local time.
		/// </summary>
		public static long TotalSeconds(this System.DateTime dateTime)
		{
			return (long) (dateTime - new System.DateTime(1970, 1, 1)).TotalSeconds;
		}
	}
}
