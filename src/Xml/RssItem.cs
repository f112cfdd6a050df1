/*
 * Holds one RSS item's fields and converts pubDate text to and from DateTime. ParseRfc822 splits
 * off the last space-separated token as the zone, parses the rest as UTC and shifts it by that
 * zone; FormatRfc822 writes UTC in the "r" pattern.
 */
using System;
using System.Globalization;

namespace rsscreator.Xml
{
	/// <summary>
	/// What the preview list shows of an RSS item.
	/// </summary>
	public interface IRssItem
	{
		string Title { get; }
		string Description { get; }
		string Category { get; }
		DateTime PubDate { get; }
	}

	/// <summary>
	/// An RSS 2.0 item. PubDate is DateTime.MinValue when the item has no pubDate.
	/// </summary>
	public class RssItem : IRssItem
	{
		#region Member Variables
		/// <summary>
		/// Index-aligned with _zoneHours: each name's offset from UT in hours.
		/// </summary>
		private static readonly string[] _zoneNames = new string[] { "GMT", "UT", "Z", "EST", "EDT", "CST", "CDT", "MST", "MDT", "PST", "PDT" };
		private static readonly int[] _zoneHours = new int[] { 0, 0, 0, -5, -4, -6, -5, -7, -6, -8, -7 };

		private string _title;
		private string _link;
		private string _description;
		private string _category;
		private DateTime _pubDate = DateTime.MinValue;
		#endregion

		#region Properties
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public string Link
		{
			get { return _link; }
			set { _link = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public string Category
		{
			get { return _category; }
			set { _category = value; }
		}

		public DateTime PubDate
		{
			get { return _pubDate; }
			set { _pubDate = value; }
		}
		#endregion

		public override string ToString()
		{
			return _title;
		}

		#region RFC 822 dates
		/// <summary>
		/// Reads an RFC 822 date such as "Sat, 07 Sep 2002 09:42:31 GMT" or "07 Sep 2002 11:42 +0200"
		/// and gives it back in UTC.
		/// </summary>
		internal static DateTime ParseRfc822(string text)
		{
			string value = text.Trim();
			// For "07 Sep 2002 11:42 +0200" the zone is "+0200", the rest parses as 11:42 UTC and
			// the 2:00 offset is subtracted, giving 09:42; "EST" instead adds 5 hours. A text
			// without a space makes Substring(0, -1) throw.
			int zoneStart = value.LastIndexOf(' ');
			string zone = value.Substring(zoneStart + 1);
			DateTime date = DateTime.Parse(value.Substring(0, zoneStart), CultureInfo.InvariantCulture,
				DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

			int index = Array.IndexOf(_zoneNames, zone.ToUpper(CultureInfo.InvariantCulture));
			if(index >= 0)
				return date.AddHours(-_zoneHours[index]);
			// Any zone that is neither a listed name nor a sign with four characters throws
			// FormatException carrying the original text.
			if(zone.Length != 5 || (zone[0] != '+' && zone[0] != '-'))
				throw new FormatException(text);

			// Hours and minutes come from characters 1-2 and 3-4; non-digits make int.Parse throw.
			TimeSpan offset = new TimeSpan(int.Parse(zone.Substring(1, 2)), int.Parse(zone.Substring(3, 2)), 0);
			return zone[0] == '+' ? date - offset : date + offset;
		}

		internal static string FormatRfc822(DateTime date)
		{
			// A Utc value, as ParseRfc822 returns, is not shifted again; a Local or Unspecified
			// one is converted from local time.
			return date.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
