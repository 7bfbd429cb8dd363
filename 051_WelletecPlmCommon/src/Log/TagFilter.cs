/*
 * Decides whether a tag is logged, using space- or tab-separated include and exclude lists. Each
 * list is compiled into one case-insensitive regex that matches a listed tag or anything below it
 * after a dot.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welletec.Plm.Common.Log
{
	public class TagFilter : ITagFilter
	{
		private readonly Regex _includeRegex;
		private readonly Regex _excludeRegex;

		public TagFilter(string includeTags, string excludeTags)
		{
			_includeRegex = CreateRegex(includeTags);
			_excludeRegex = CreateRegex(excludeTags);
		}

		public bool IsEnabled(Tag tag)
		{
			// A null list imposes no restriction. For example, include "log" with exclude
			// "log.info" lets log.error through but blocks log.info.startup.
			return (_includeRegex == null || _includeRegex.IsMatch(tag.Value)) && (_excludeRegex == null || !_excludeRegex.IsMatch(tag.Value));
		}

#pragma warning disable CS8602
		private static Regex? CreateRegex(string? tags)
		{
			var parts = tags?.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if ((parts == null) || (parts.Length == 0))
				return null;

			if (parts.Contains("*"))
				return new Regex(".*");

			var regexParts = parts.Select(tag => tag.EndsWith(".*") ? tag.Substring(0, tag.Length - 2) : tag).Distinct();
			return new Regex(@"^(" + string.Join("|", regexParts) + @")(\..*)?$", RegexOptions.IgnoreCase);
		}
#pragma warning restore CS8602
	}
}
