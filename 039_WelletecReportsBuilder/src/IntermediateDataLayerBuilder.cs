/*
 * Builds an intermediate data layer from an output model by walking the object tree depth first,
 * starting at the main object. An object that matches a section gets that section's main table
 * before its children are visited, and its after-children table after them. Table rows are
 * repeated by each row's multiplier, and cells are filled by a script or an OCL expression.
 * ObjectProcessingStates, when set, marks objects Processed and then Completed, so an object
 * reached again is skipped; Events, also optional, is notified around the whole build and around
 * each main table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.ComplexValues;
using Welletec.Reports.Scripting;

namespace Welletec.Reports.Builder
{
	/// <summary>
	/// Представляет класс для построения промежуточного слоя данных.
	/// </summary>
	internal class IntermediateDataLayerBuilder
	{
		private readonly ProcessableObject _MainObject;

		private readonly DataSource _DataSource;

		private readonly OclEngine _OclEngine;

		private readonly ScriptEngine _ScriptEngine;

		private readonly string _OutputFormat;

		/// <summary>
		/// Создает экземпляр класса <see cref="IntermediateDataLayerBuilder"/>.
		/// </summary>
		/// <param name="documentBuilder">Построитель документа.</param>
		public IntermediateDataLayerBuilder(DocumentBuilder documentBuilder)
		{
			if (documentBuilder == null)
				throw new ArgumentNullException(nameof(documentBuilder));

			_MainObject = documentBuilder.MainObject;
			_DataSource = documentBuilder.DataSource;
			_ScriptEngine = documentBuilder.ReportBuilder.ScriptEngine;
			_OclEngine = documentBuilder.ReportBuilder.OclEngine;
			_OutputFormat = documentBuilder.ReportBuilder.Configuration.ObjectOutputFormat;
		}

		/// <summary>
		/// Получает или задает объект настроек событий построителя отчетов.
		/// </summary>
		public ReportBuilderEvents Events { get; set; }

		/// <summary>
		/// Получает или задает словарь состояний обработки объекта данных.
		/// </summary>
		public ObjectProcessingStates ObjectProcessingStates { get; set; }

		/// <summary>
		/// Строит промежуточный слой данных.
		/// </summary>
		/// <param name="outputModel">Объект представления выходной модели.</param>
		/// <returns>Объект промежуточного слоя данных.</returns>
		public IntermediateDataLayer Build(OutputModel outputModel)
		{
			if (outputModel == null)
				throw new ArgumentNullException(nameof(outputModel));

			var dataLayer = new IntermediateDataLayer(outputModel);
			// Before-handlers see the empty layer and after-handlers the filled one; each gets its
			// own FillDataLayerEventArgs.
			RaiseBeforeFillDataLayer(dataLayer, outputModel);
			Fill(dataLayer, _MainObject);
			RaiseAfterFillDataLayer(dataLayer, outputModel);
			return dataLayer;
		}

		private static bool IsCellHasExpressionOrScript(OutputModelSectionTableCell cell)
		{
			return !string.IsNullOrWhiteSpace(cell.Expression) || !cell.FillScript.IsEmpty;
		}

		private void Fill(IntermediateDataLayer dataLayer, ProcessableObject sourceObject)
		{
			var template = dataLayer.OutputModel.TemplateData.Document;
			// An object that the template disables, or that is already Completed, is skipped
			// together with its whole subtree.
			if (!template.IsTemplateEnabledForObject(sourceObject)
				|| ObjectProcessingStates?.Get(sourceObject) == ObjectProcessingState.Completed)
				return;

			var addAfterChildrenTable = true;
			// The first section whose expression the object is an instance of wins; any later
			// matching section is ignored.
			var section = dataLayer.OutputModel.Sections.FirstOrDefault(item => sourceObject.IsInstanceOf(item.Expression));
			// Without a states dictionary, or with no state or None recorded, a matched object is
			// filled; a Processed object gets neither table, but its children are still visited.
			var shouldFill = section != null && ObjectProcessingStates?.Get(sourceObject) is null or ObjectProcessingState.None;
			if (shouldFill)
			{
				var table = dataLayer.AddTable(section.MainTable);
				table.IsUnbreakable = section.IsUnbreakable;
				// A new page is forced only for the main object of an operational template.
				table.IsNewPageRequired = template.IsTemplateOperational() && ReferenceEquals(sourceObject, _MainObject);
				table.SourceObject = sourceObject;

				RaiseBeforeObjectProcessing(table);
				Fill(table, sourceObject);
				ObjectProcessingStates?.Set(sourceObject, ObjectProcessingState.Processed);
				RaiseAfterObjectProcessing(table);

				// A table left without rows is dropped from the layer; the after-children table
				// below is treated the same way.
				if (!table.Rows.Any())
					dataLayer.RemoveTable(table);
				
				addAfterChildrenTable = false;
			}

			foreach (var child in sourceObject.Children)
				Fill(dataLayer, child);

			// The flag is cleared only when the main table was filled, so the after-children table
			// is added only in that case, after all children are done, and no events are raised
			// for it.
			if (!addAfterChildrenTable)
			{
				var table = dataLayer.AddTable(section.AfterChildrenTable);
				table.IsUnbreakable = section.IsUnbreakable;
				table.SourceObject = sourceObject;

				Fill(table, sourceObject);

				if (!table.Rows.Any())
					dataLayer.RemoveTable(table);
			}
			
			ObjectProcessingStates?.Set(sourceObject, ObjectProcessingState.Completed);
		}

		private void Fill(IntermediateTable table, ProcessableObject sourceObject)
		{
			var sectionTable = table.SectionTable;
			// Each section row is repeated by its multiplier in place: a Constant of 3 gives three
			// copies, and 0 or less gives none.
			var requiredRows = new List<OutputModelSectionTableRow>();
			foreach (OutputModelSectionTableRow sectionTableRow in sectionTable.Rows)
			{
				var countOfRowOutput = GetCountOfRowOutput(sectionTableRow, sourceObject);
				while (countOfRowOutput > 0)
				{
					requiredRows.Add(sectionTableRow);
					countOfRowOutput--;
				}				
			}

			foreach (var sectionTableRow in requiredRows)
			{
				var row = table.AddRow(sectionTableRow);
				// Cells without SkipIfLineIsEmpty are filled first to decide whether the row
				// stays. If all of them are empty and at least one has an expression or script,
				// the row is removed before the other cells are evaluated. A row made only of
				// SkipIfLineIsEmpty cells is kept, since Any is false on an empty list.
				var cellsToFill = row.Cells.Where(cell => !cell.SkipIfLineIsEmpty).ToList();
				foreach (var cell in cellsToFill)
					Fill(cell, sourceObject);

				if (cellsToFill.All(cell => cell.IsEmpty) && cellsToFill.Any(cell => IsCellHasExpressionOrScript(cell.SectionTableCell)))
				{
					table.RemoveRow(row);
					continue;
				}
				
				foreach (var cell in row.Cells.Except(cellsToFill))
					Fill(cell, sourceObject);
			}
		}

		private void Fill(IntermediateTableCell cell, ProcessableObject sourceObject)
		{
			// A fill script takes precedence over the expression and does all the filling itself.
			if (!cell.SectionTableCell.FillScript.IsEmpty)
			{
				_ScriptEngine.Invoke(cell.SectionTableCell.FillScript, cell.SectionTableCell, sourceObject, cell);
				return;
			}

			if (string.IsNullOrWhiteSpace(cell.SectionTableCell.Expression))
				return;

			var complexValue = _OclEngine.GetComplexValueByReference(cell.SectionTableCell.Expression, sourceObject);
			// With no complex value behind the expression, the OCL string result is appended; +=
			// keeps any text the cell already has.
			if (complexValue == default)
			{
				cell.Text.Value += _OclEngine.GetStringByOcl(cell.SectionTableCell.Expression, sourceObject);
				return;
			}

			// A complex value holding its default nominal leaves the cell untouched.
			if (complexValue.HasDefaultNominal())
				return;

			// A non-empty file value whose linked file is in the data source is shown as an image;
			// otherwise the value is appended as text in the configured output format.
			if (complexValue is FileValue fileValue && !fileValue.IsEmpty && _DataSource.ExternalFiles.ContainsKey(fileValue.LinkedFileId))
			{
				cell.Image.LoadFromFile(_DataSource.ExternalFiles[fileValue.LinkedFileId]);
				return;
			}

			cell.Text.Value += complexValue.ToReportString(_OutputFormat);
		}

		private int GetCountOfRowOutput(OutputModelSectionTableRow row, ProcessableObject obj)
		{
			if (row == null)
				throw new ArgumentNullException(nameof(row));
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));

			var multiplierSettings = row.MultiplierSettings;
			switch (multiplierSettings.ValueType)
			{
				case RowMultiplierValueType.Constant:
					return multiplierSettings.Value;
				case RowMultiplierValueType.Attribute:
					var attributeName = multiplierSettings.AttributeName;
					// An Attribute multiplier reads the template data attribute; a missing or
					// non-integer attribute gives 0 rows, as does an unknown multiplier type.
					var attributes = row.Table.Section.OutputModel.TemplateData.Attributes;
					if (attributes.Contains(attributeName))
					{
						var attribute = attributes[attributeName];
						if (attribute.ValueType == AttributeValueType.Integer)
							return System.Convert.ToInt32(attribute.Value);
					}
					break;
				case RowMultiplierValueType.Function:
					var scriptResult = _ScriptEngine.Invoke(multiplierSettings.Script, row, obj);
					return (int)scriptResult;
			}
			return 0;
		}

		private void RaiseBeforeFillDataLayer(IntermediateDataLayer dataLayer, OutputModel outputModel)
		{
			var args = new FillDataLayerEventArgs(dataLayer, outputModel);
			Events?.RaiseBeforeFillDataLayer(args);
		}

		private void RaiseAfterFillDataLayer(IntermediateDataLayer dataLayer, OutputModel outputModel)
		{
			var args = new FillDataLayerEventArgs(dataLayer, outputModel);
			Events?.RaiseAfterFillDataLayer(args);
		}
		
		private void RaiseBeforeObjectProcessing(IntermediateTable table)
		{
			var args = new ObjectProcessingEventArgs(table);
			Events?.RaiseBeforeObjectProcessing(args);
		}

		private void RaiseAfterObjectProcessing(IntermediateTable table)
		{
			var args = new ObjectProcessingEventArgs(table);
			Events?.RaiseAfterObjectProcessing(args);
		}
	}
}
