/*
 * Turns a count of seconds into display text, either as zero-padded clock strings or as localized
 * unit phrases. Each public method splits the value into three parts: hours from the
 * TimeExtensions conversion, minutes within the hour from CutHours, and the seconds left over.
 * toFormat pads the clock parts, and timeToDaysWithHours reuses timeToCuts for the time left after
 * whole days.
 */
using UnityEngine;
using TimeExtensions;

public class TimeConverter:MonoBehaviour {

	public static string timeToCuts (int time)
	{
		string str = string.Empty;
		int hours = (int)Mathf.Floor (time.ToHours ());
		int cutHours = (int)Mathf.Floor (CutHours(time));
		// The seconds left after subtracting the whole-hour and whole-minute parts.
		int seconds = (int)Mathf.Floor (time - hours.HoursToSeconds () - cutHours.MinutesToSeconds ());
		if (hours > 0) {
			str = str + hours + " " + Lang.localeDictionary["flash:1382952379728"]+" ";
		}
		
		if (cutHours > 0) {
			str = str + cutHours + " " + Lang.localeDictionary["flash:1382952379729"]+" ";
		}
		
		// Hours and minutes appear only when positive, but seconds appear whenever they are
		// non-negative, so zero still yields a seconds phrase; each part ends with a space.
		if (seconds >=0 ) {
			str = str + seconds + " " + Lang.localeDictionary["flash:1382952379730"]+" ";
		}
		return str;
	}

	public static string timeToString (int time)
	{
		int hours = (int)Mathf.Floor (time.ToHours ());
		int cutHours = (int)Mathf.Floor (CutHours(time));
		int seconds = (int)Mathf.Floor (time - hours.HoursToSeconds () - cutHours.MinutesToSeconds ());
		string myTime = toFormat (hours) + ':' + toFormat (cutHours) + ':' + toFormat (seconds);

		return myTime;
	}

	public static string timeToMinutes (int time)
	{
		int hours = (int)Mathf.Floor (time.ToHours ());
		int cutHours = (int)Mathf.Floor (CutHours(time));
		int seconds = (int)Mathf.Floor (time - hours.HoursToSeconds () - cutHours.MinutesToSeconds ());
		// Hours are left out, so an input of an hour or more shows only its minutes and seconds.
		string myTime = toFormat (cutHours) + ':' + toFormat (seconds);
		
		return myTime;
	}

	/// <summary>
	/// Gets the Time value in days
	/// </summary>
	/// <param name="time">Time.</param>
	public static string timeToDays (int time)
	{
		string days;
		int hours = (int)Mathf.Floor (time.ToHours ());
		int cutHours = (int)Mathf.Floor (CutHours(time));
		int seconds = (int)Mathf.Floor (time - hours.HoursToSeconds () - cutHours.MinutesToSeconds ());
		// At 24 hours or more only whole days are shown, by integer division; for example, 50
		// hours gives 2.
		if (hours >= 24) {
			days=(hours / 24) + " " + Lang.localeDictionary["flash:1382952379727"];
		}
		else {
			days = toFormat (hours) + ':' + toFormat (cutHours) + ':' + toFormat (seconds);
		}
		return days;
	}

	/// <summary>
	/// Gets the Time value in days. If hours also presents
	/// </summary>
	/// <param name="time">Time.</param>
	public static string timeToDaysWithHours (int time)
	{
		string stringDaysTime;
		int hours = (int)Mathf.Floor (time.ToHours ());
		if (hours >= 24) {
			stringDaysTime = (hours / 24) + " " + Lang.localeDictionary["flash:1382952379727"];
			// Subtracts the seconds of the whole days so timeToCuts formats only the rest; for
			// example, 50 hours leaves 2 hours.
			time = time - (hours / 24 * 24).HoursToSeconds();
			stringDaysTime += " " + timeToCuts(time);
		} else {
			stringDaysTime = timeToCuts(time);
		}
		
		return stringDaysTime;
	}
	//ОСТАВИТЬ ЭТУ ФОРМУЛУ!!!
	private static int CutHours(int time){
		// Minutes within the current hour; for example, 3725 gives 125 / 60 = 2.
		return (time % 3600) / 60;
	}

	private static string toFormat (int time)
	{
		string result = time.ToString ();
		// Pads one-character results, so 5 becomes "05" while 12 stays "12".
		if (result.Length == 1) {
			return '0' + result;
		}
		return result;
	}
}
