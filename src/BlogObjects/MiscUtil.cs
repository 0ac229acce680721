/*
 * Static helpers that read loose values as booleans, split paths on either kind of slash, make
 * random strings, and parse or format dates. DateToRFC822String builds the date text that the
 * publishing code stores for create and publish dates. ParseDateTime normalizes a trailing numeric
 * offset before parsing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Galvirel
{
	/// <summary>General helpers for booleans, paths and dates.</summary>
	public class MiscUtil
	{
		private static Random random = new Random();

		private MiscUtil()
		{
		}

		public static bool CBln(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			// Compares the text trimmed and lower-cased. " Yes " and "-1" give true. Anything
			// else, "no" included, gives false.
			switch (value.ToString().Trim().ToLower())
			{
				case "true": case "1": case "-1": case "yes": case "on":
					return true;
				default:
					return false;
			}
		}

		public static string GetFileDir(string path)
		{
			if (path == null) return "";
			// Uses whichever separator comes last and keeps it: "a/b\c.txt" gives "a/b\". A path
			// with no separator gives "".
			int i = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
			return i < 0 ? "" : path.Substring(0, i + 1);
		}

		public static string GetFileName(string path)
		{
			if (path == null) return "";
			int i = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
			// With no separator, i is -1, so the whole path is returned.
			return path.Substring(i + 1);
		}

		public static string GetFileExtension(string path)
		{
			string name = GetFileName(path);
			int i = name.LastIndexOf('.');
			// The extension includes the dot: "x.tar.gz" gives ".gz". Only the file name is
			// searched, so a dot in a directory name is ignored.
			return i < 0 ? "" : name.Substring(i);
		}

		public static void CreatePath(string dir)
		{
			if (dir != null && dir.Trim() != "" && !Directory.Exists(dir))
				Directory.CreateDirectory(dir);
		}

		public static string RandomString(int length, bool punctuation)
		{
			string chars = "abcdefghijklmnopqrstuvwxyz0123456789" + (punctuation ? "-_!~" : "");
			StringBuilder sb = new StringBuilder();
			// Random is not thread-safe, so the shared instance is used under a lock.
			lock (random)
			{
				for (int i = 0; i < length; i++)
					sb.Append(chars[random.Next(chars.Length)]);
			}
			return sb.ToString();
		}

		public static DateTime ParseDateTime(string value)
		{
			// A null value throws here, and blank text gives the current time.
			string s = value.Trim();
			if (s == "")
				return DateTime.Now;
			// Rewrites a trailing offset such as "-0530" after a time to "-05:30", so "12:30:00
			// -0530" becomes "12:30:00 -05:30". The result is returned as local time.
			Match m = Regex.Match(s, @"^(.*\d\d:\d\d(:\d\d)?)\s*([+-])(\d\d)(\d\d)$");
			if (m.Success)
				return DateTimeOffset.Parse(m.Groups[1].Value + " " + m.Groups[3].Value + m.Groups[4].Value + ":" + m.Groups[5].Value, CultureInfo.InvariantCulture).LocalDateTime;
			return DateTime.Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>RFC 822 text of a date; gmt converts it to GMT first.</summary>
		public static string DateToRFC822String(DateTime date, bool gmt)
		{
			if (gmt)
				return date.ToUniversalTime().ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " GMT";
			TimeSpan off = TimeZone.CurrentTimeZone.GetUtcOffset(date);
			// Appends the machine's UTC offset for that date as a sign plus hhmm, for example
			// +0100. A zero offset gives +0000.
			return date.ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " " + (off < TimeSpan.Zero ? "-" : "+") + off.Duration().ToString("hhmm");
		}

		public static string GetCurrentDateString()
		{
			return DateToRFC822String(DateTime.Now, true);
		}
	}
}
