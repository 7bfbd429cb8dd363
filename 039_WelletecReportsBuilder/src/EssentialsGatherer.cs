/*
 * Collects a page's identifying data into a PageEssentials record, mostly read from page
 * attributes with empty-string, false or Guid.Empty defaults, and adds one TableEssentials for
 * each table that carries a FirstRowSourceId attribute. The page hash comes from HashCalculator
 * and is stored back into the page attributes, so Gather changes the page it reads.
 */
using System;
using System.Linq;

namespace Welletec.Reports.Builder;

internal static class EssentialsGatherer
{
	public static PageEssentials Gather(Page page)
	{
		// Only a missing hash is computed; a stored one is reused as is, even if the page has
		// changed since.
		if (page.Attributes.GetHash() == null)
		{
			page.Attributes.SetHash(HashCalculator.Calculate(page));
		}

		var pageEssentials = new PageEssentials
		{
			Hash = page.Attributes.GetHash(),
			Id = page.Attributes["PageEssentialsId"].Value as string ?? string.Empty,
			Index = (uint)page.Document.Pages.IndexOf(page),
			IsOperational = (bool)(page.Attributes["IsOperational"]?.Value ?? false),
			MainObjectId = page.Attributes.GetDataSourceId(),
			MainObjectName = page.GetMainObjectName(),
			IsActive = true,
			PageNumber = page.Attributes["page_no"]?.Value as string ?? string.Empty,
			PageThroughNumber = page.Attributes["skv_no"]?.Value as string ?? string.Empty,
			TemplateId = page.Attributes["TemplateId"]?.Value is string templateId ? Guid.Parse(templateId) : Guid.Empty,
			TemplateName = page.Attributes["TemplateName"]?.Value as string ?? string.Empty,
			TemplatePageIndex = (int)page.Attributes["TemplatePageIndex"].Value,
			UsedObjectsSourceIds = page.Elements.SelectMany(item => item.Attributes.GetUsedSourceObjectIds()).Distinct().ToArray(),
			ChangesListId = page.Attributes["LriId"]?.Value as string ?? string.Empty
		};

		var tables = page.Elements.OfType<Table>().Where(table => table.Attributes.Contains("FirstRowSourceId"));
		foreach (var table in tables)
			pageEssentials.Tables.Add(Gather(table));
		
		return pageEssentials;
	}

	public static TableEssentials Gather(Table table)
	{
		var tableEssentials = new TableEssentials
		{
			FirstRowSourceId = table.Attributes["FirstRowSourceId"]?.Value as string ?? string.Empty,
			Rect = table.Bounds,
			Hash = table.Attributes.GetHash(),
			WritedRowsCount = (int) (table.Attributes["WritedRowsCount"]?.Value ?? 0)
		};

		// Only row 0 is read, and cells flagged IsMerged add no entry, so the list can hold fewer
		// entries than the table has columns.
		for (var columnIndex = 0; columnIndex < table.Columns.Count; columnIndex++)
		{
			var cell = table[0, columnIndex];
			if (!cell.IsMerged)
			{
				tableEssentials.FirstRowCells.Add(new TableCellEssentials
				{
					Column = cell.Column,
					Text = cell.Attributes["IntermediateCellText"]?.Value as string
						?? string.Empty
				});
			}
		}

		return tableEssentials;
	}
}
