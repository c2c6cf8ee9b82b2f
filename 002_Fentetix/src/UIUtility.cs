/*
 * Formatting and conversion helpers for UI: abbreviated large numbers, time spans as clock or unit
 * strings, hex colour parsing and square texture rotation. Both time formatters build text in one
 * shared static StringBuilder, clearing it at the start of each call.
 */
using System;
using System.Text;
using UnityEngine;

public static class UIUtility
{
	private static string[] earlySuffixes;
	private static StringBuilder sBuilder;

	static UIUtility()
	{
		earlySuffixes = new string[] { string.Empty, "K", "M", "B", "T", "Q" };
		sBuilder = new StringBuilder();
	}

	public static string Suffixify(double num)
	{
		if (num < 1)
			return "0";
		if (num < 999)
			return ((int)num).ToString();

		// mag counts groups of three digits: 1,234,567 has log10 6.09, divided by 3 and floored
		// gives 2, so the suffix is M.
		int mag = (int)Math.Floor(Math.Log10(Math.Abs(num)) / 3);
		string suffix = string.Empty;

		if (mag <= 5)
		{
			suffix = earlySuffixes[mag];
		}
		else if (mag > 5)
		{
			// Past Q, suffixes become repeated letters: mag 6 gives "aa", mag 32 gives "AA", mag
			// 58 gives "aaa"; case alternates every 26 magnitudes and length grows by one every
			// 52.
			int modMag = mag - 6;

			int charCount = modMag / 26;
			int alpha = modMag % 26;

			char c;
			if (charCount % 2 == 0)
			{
				c = (char)('a' + alpha);
			}
			else
			{
				c = (char)('A' + alpha);
			}

			suffix = new string(c, charCount / 2 + 2);
		}

		// Keeps three significant figures: 1,234,567 scales to 1.234567, one integer digit so two
		// decimals, giving "1.23 M"; 12,345 gives "12.3 K"; three-digit images get no decimals.
		double preImage = num / Math.Pow(10, mag * 3);
		int img = (int)preImage;
		double digits = Math.Floor(Math.Log10(img) + 1);
		int dec = 0;
		
		if(digits == 2)
		{
			dec = (int)((preImage - img) * 10);
		} else if(digits == 1)
		{
			dec = (int)((preImage - img) * 100);
		}

		return img.ToString() + (dec > 0 ? "."+dec.ToString(digits == 1 ? "00" : "0") : string.Empty) + " " + suffix;
	}

	public static int NumOfDigits(double num)
	{
		if (num < 1)
			return 1;

		return (int)Math.Floor(Math.Log10(num) + 1);
	}

	public static string SecondsToClockString(int totalSeconds)
	{
		// Omits leading zero units and pads inner ones: 3725 gives "1:02:05", 65 gives "1:05", 45
		// gives "45", 120 gives "2:00", and 0 gives an empty string.
		sBuilder.Length = 0;

		int s = totalSeconds % 60;
		int m = totalSeconds / 60;
		int h = m / 60;
		if(h > 0)
		{
			m -= h * 60;
			sBuilder.Append(h);
			sBuilder.Append(":");
		}
		if (m > 0 || h > 0)
		{
			if(m < 10 && h > 0)
			{
				sBuilder.Append('0');
			}
			sBuilder.Append(m);
			sBuilder.Append(":");
		}
		if(s > 0 || m > 0 || h > 0)
		{
			if (s < 10 && (m > 0 || h > 0))
			{
				sBuilder.Append('0');
			}
			sBuilder.Append(s);
		}

		return sBuilder.ToString();
	}

	public static string SecondsToTimeCharString(int totalSeconds, bool capitalize = false, bool longSuffix = false, bool hideSeconds = false, string richStyle = "", string richStlyeClose = "")
	{
		// Style tags wrap only the unit suffix, not the number, and only when both opening and
		// closing tags are given.
		bool styleExists = (!string.IsNullOrEmpty(richStyle) && !string.IsNullOrEmpty(richStlyeClose));

		sBuilder.Length = 0;

		int s = totalSeconds % 60;
		int m = totalSeconds / 60;
		int h = m / 60;
		int d = h / 24;
		// For 90061, d is 1, h is 25 and m is 1501; the subtractions leave "1d 1h 1m 1s". Minutes
		// print whenever hours are nonzero, so 3600 gives "1h 0m ".
		if (h > 0)
		{
			m -= h * 60;
		}
		if(d > 0)
		{
			h -= d * 24;

			//DAYS
			sBuilder.Append(d);

			if(styleExists) sBuilder.Append(richStyle);

			sBuilder.Append(capitalize ? (longSuffix ? "DAYS " : "D ") : (longSuffix ? "days " : "d "));

			if(styleExists) sBuilder.Append(richStlyeClose);
		}

		if (h > 0)
		{
			//HRS
			sBuilder.Append(h);
			if (styleExists) sBuilder.Append(richStyle);
			sBuilder.Append(capitalize ? (longSuffix ? "HR " : "H ") : (longSuffix ? "hr " : "h "));
			if (styleExists) sBuilder.Append(richStlyeClose);
		}

		if (m > 0 || h > 0)
		{
			//MINS
			sBuilder.Append(m);
			if (styleExists) sBuilder.Append(richStyle);
			sBuilder.Append(capitalize ? (longSuffix ? "MIN " : "M ") : (longSuffix ? "min " : "m "));
			if (styleExists) sBuilder.Append(richStlyeClose);
		}
		
		if (s > 0)
		{
			// hideSeconds drops seconds only when hours or minutes remain after the day
			// subtraction, so 86401 still shows "1d 1s".
			if (!hideSeconds || (h <= 0 && m <= 0))
			{
				//SECONDS
				sBuilder.Append(s);
				if (styleExists) sBuilder.Append(richStyle);
				sBuilder.Append(capitalize ? (longSuffix ? "SEC" : "S") : (longSuffix ? "sec" : "s"));
				if (styleExists) sBuilder.Append(richStlyeClose);
			}
		}

		return sBuilder.ToString();
	}

	/// <summary>
	/// Hours are not wrapped into days: 90061 gives {25, 1, 1}.
	/// </summary>
	public static int[] TimeArrayFromSeconds(int totalSeconds)
	{
		int s = totalSeconds % 60;
		int m = totalSeconds / 60;
		int h = m / 60;
		if (h > 0)
		{
			m -= h * 60;
		}

		return new int[] { h, m, s };
	}

	/// <summary>
	/// Strips every '0x' and '#', reads RRGGBB plus AA only when exactly eight digits remain, else
	/// alpha 255; fewer than six digits makes Substring throw, and non-hex digits make Parse throw.
	/// </summary>
	public static Color HexToColor(this string hex)
	{
		hex = hex.Replace("0x", string.Empty);
		hex = hex.Replace("#", string.Empty);
		byte a = 255;
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		if (hex.Length == 8)
		{
			a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
		}
		return new Color32(r, g, b, a);
	}

	public static Texture2D RotateTexture(Texture2D input)
	{
		if (input.width != input.height)
		{
			return null;
		}

		Color32[] originalPixels = input.GetPixels32();
		int width = input.width;

		Color32[] newPixels = new Color32[width * width];
		for (int i = 0; i < width; ++i)
		{
			for (int j = 0; j < width; ++j)
			{
				// Output row i, column j takes input row width-1-j, column i; for width 2 the new
				// pixels are old indices 2, 0, 3, 1.
				newPixels[i * width + j] = originalPixels[(width - j - 1) * width + i];
			}
		}

		Texture2D output = new Texture2D(width, width);
		output.SetPixels32(newPixels);
		return output;
	}
}
