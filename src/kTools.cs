/*
 * Small static helpers: colours from 0–255 components, string checks, locale-independent number
 * parsing with a default, an inclusive random range on a reseedable shared generator, and
 * Transform extensions that change one local-position axis.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class kTools
{
	private static System.Random random = new System.Random();

	public static Color RGBA(int r, int g, int b)
	{
		// RGBA(255, 128, 0) gives (1, about 0.502, 0) with alpha fixed at 1.
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}

	public static bool IsValidString(string s, int minLength)
	{
		return s != null && s.Length >= minLength;
	}

	public static int TryParseInt(string s, int defaultValue)
	{
		int result;
		// Invariant culture and NumberStyles.Integer reject "1,000", and null gives defaultValue.
		return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public static float TryParseFloat(string s, float defaultValue)
	{
		float result;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	/// <summary>
	/// Restarts the generator behind Random, so the same seed repeats the same draws.
	/// </summary>
	public static void RandomSeed(int seed)
	{
		random = new System.Random(seed);
	}

	/// <summary>
	/// Both bounds are included: Random(1, 8) can give 8, and Random(0, 0) gives 0.
	/// </summary>
	public static int Random(int min, int max)
	{
		// Next excludes its upper bound, hence max + 1; a reversed range such as (5, 2) gives 5.
		return max <= min ? min : random.Next(min, max + 1);
	}

	public static bool IsAlphaNumeric(string s, bool allowSpaces)
	{
		if (string.IsNullOrEmpty(s))
		{
			return false;
		}

		foreach (char c in s)
		{
			// Letters and digits of any script pass; tabs never do.
			if (!char.IsLetterOrDigit(c) && !(allowSpaces && c == ' '))
			{
				return false;
			}
		}
		return true;
	}

	public static void SetX(this Transform trans, float x)
	{
		trans.localPosition = new Vector3(x, trans.localPosition.y, trans.localPosition.z);
	}

	public static void SetY(this Transform trans, float y)
	{
		trans.localPosition = new Vector3(trans.localPosition.x, y, trans.localPosition.z);
	}
}
