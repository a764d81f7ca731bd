public static class KTimer
{
	/// <summary>
	/// Writes seconds as a clock: days, hours and minutes each when asked for, then two-digit
	/// seconds. The first part takes all that is left and is padded to two digits only with
	/// padFirst. (125, false, false, true, false) gives "2:05".
	/// </summary>
	public static string SecondsToClockString(int seconds, bool showDays, bool showHours, bool showMinutes, bool padFirst)
	{
		int[] units = { 86400, 3600, 60, 1 };
		bool[] shown = { showDays, showHours, showMinutes, true };
		string result = string.Empty;
		int rest = seconds;

		for (int i = 0; i < units.Length; ++i)
		{
			if (!shown[i])
			{
				continue;
			}

			int value = rest / units[i];
			rest %= units[i];
			if (result.Length == 0)
			{
				result = padFirst ? value.ToString("00") : value.ToString();
			}
			else
			{
				result += ":" + value.ToString("00");
			}
		}
		return result;
	}
}
