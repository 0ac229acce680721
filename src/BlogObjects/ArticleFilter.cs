/*
 * Decides whether an article passes a filter, in a fixed order. First its deleted state must be
 * one the filter shows, then every contains rule and every date rule must hold, and finally the
 * sub-filters are combined under Any or All. Field maps a rule's field name to an article
 * property, falling back to the article setting of that name. DateMatch compares whole days. Clone
 * gives the copy its own rule lists and recursively cloned sub-filters.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>An article predicate: deleted state, field contains/match rules and sub-filters.</summary>
	public class ArticleFilter
	{
		public enum MatchQuality
		{
			Any,
			All
		}

		/// <summary>(field, text) rules: a case-insensitive substring test on the field.</summary>
		public class ContainsList : List<string[]>
		{
			public void Add(string field, string text)
			{
				Add(new string[] { field, text });
			}
		}

		/// <summary>(field, date) rules: the same day; (field, query, "DateQuery"): on|before|after (date), range (date) to (date).</summary>
		public class MatchList : List<string[]>
		{
			public void Add(string field, string value)
			{
				Add(new string[] { field, value, "" });
			}

			public void Add(string field, string query, string kind)
			{
				Add(new string[] { field, query, kind });
			}
		}

		private string description = "";
		private bool showDeleted;
		private bool showUndeleted = true;
		private ContainsList requireContains = new ContainsList();
		private MatchList requireMatch = new MatchList();
		private List<ArticleFilter> subFilters = new List<ArticleFilter>();
		private MatchQuality subFiltersMatchQuality = MatchQuality.All;

		public string Description { get { return description; } set { description = value == null ? "" : value; } }
		public bool ShowDeleted { get { return showDeleted; } set { showDeleted = value; } }
		public bool ShowUndeleted { get { return showUndeleted; } set { showUndeleted = value; } }
		public ContainsList RequireContains { get { return requireContains; } }
		public MatchList RequireMatch { get { return requireMatch; } }
		public List<ArticleFilter> SubFilters { get { return subFilters; } }
		public MatchQuality SubFiltersMatchQuality { get { return subFiltersMatchQuality; } set { subFiltersMatchQuality = value; } }

		public bool Match(Article a)
		{
			// With both show flags false no article passes; with both true, deleted and undeleted
			// articles pass alike.
			if (!((showDeleted && a.Deleted) || (showUndeleted && !a.Deleted))) return false;
			foreach (string[] r in requireContains)
			{
				// An empty search text matches every field, since IndexOf of "" returns 0.
				if (Field(a, r[0]).IndexOf(r[1], StringComparison.OrdinalIgnoreCase) < 0) return false;
			}
			foreach (string[] r in requireMatch)
			{
				if (!DateMatch(Field(a, r[0]), r[1], r[2] == "DateQuery")) return false;
			}
			// Without sub-filters the rules above decide alone, whatever SubFiltersMatchQuality
			// is.
			if (subFilters.Count == 0) return true;
			foreach (ArticleFilter f in subFilters)
			{
				bool m = f.Match(a);
				if (subFiltersMatchQuality == MatchQuality.Any && m) return true;
				if (subFiltersMatchQuality == MatchQuality.All && !m) return false;
			}
			// Reached only when no early return fired: under All every sub-filter matched, under
			// Any none did.
			return subFiltersMatchQuality == MatchQuality.All;
		}

		public ArticleFilter Clone()
		{
			// MemberwiseClone copies the flags and description; the lists are then replaced so
			// edits to the copy's rules or sub-filters do not reach this filter.
			ArticleFilter f = (ArticleFilter)MemberwiseClone();
			f.requireContains = new ContainsList();
			f.requireContains.AddRange(requireContains);
			f.requireMatch = new MatchList();
			f.requireMatch.AddRange(requireMatch);
			f.subFilters = subFilters.ConvertAll(s => s.Clone());
			return f;
		}

		private static string Field(Article a, string field)
		{
			// Known names are matched case-insensitively; any other name is looked up as an
			// article setting with the name exactly as given.
			switch (field.ToLower())
			{
				case "body": return a.Body;
				case "bodytext": return a.BodyText;
				case "title": return a.Title;
				case "category": return a.Category;
				case "significance": return a.Significance;
				case "author": return a.Author;
				case "description": return a.Description;
				case "createdate": return a.CreateDate;
				case "modifydate": return a.ModifyDate;
				case "publishdate": return a.PublishDate;
				default: return a.Settings[field];
			}
		}

		private static bool DateMatch(string value, string query, bool isQuery)
		{
			// An empty or unparseable field value never matches any date rule.
			if (value == "") return false;
			DateTime d;
			try
			{
				d = MiscUtil.ParseDateTime(value).Date;
			}
			catch (FormatException)
			{
				return false;
			}
			// A plain rule compares only the dates, with the time of day dropped, so any time on
			// the same day matches.
			if (!isQuery) return d == MiscUtil.ParseDateTime(query).Date;
			// Accepts forms such as "before (X)", "AFTER(X)" and "range (X) to (Y)". Group 2 holds
			// the first date and group 4 the second. A "to" part is accepted after any keyword but
			// only range uses it.
			Match m = Regex.Match(query.Trim(), @"^(on|before|after|range)\s*\((.*?)\)(\s*to\s*\((.*)\))?$", RegexOptions.IgnoreCase);
			if (!m.Success) throw new FormatException("Bad date query: " + query);
			DateTime q = MiscUtil.ParseDateTime(m.Groups[2].Value).Date;
			switch (m.Groups[1].Value.ToLower())
			{
				case "on": return d == q;
				case "before": return d < q;
				case "after": return d > q;
				// range is inclusive at both ends.
				default: return d >= q && d <= MiscUtil.ParseDateTime(m.Groups[4].Value).Date;
			}
		}
	}
}
