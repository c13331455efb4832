/*
 * Integer extensions that convert between seconds and hours or minutes; division truncates, so
 * 7199.ToHours() is 1.
 */
namespace TimeExtensions
{
    public static class TimeExtensions
    {
        public static int ToHours(this int time)
        {
            int r = time / 3600;
            return r;
        }

        public static int ToMinutes(this int time)
        {
            int r = time / 60;
            return r;
        }

        public static int HoursToSeconds(this int time)
        {
            // Any negative product, including one from a negative input, becomes int.MaxValue.
            int s = (time * 3600 < 0) ? int.MaxValue : time * 3600;
            return s;
        }

        public static int MinutesToSeconds(this int time)
        {
            int s = time * 60;
            return s;
        }
    }
}
