/*
 * Turns a JSON object with an 'entities' array into a MeasurementsDto. Parse hands the array to
 * ParseNatures, which builds each nature with ParseNature and keeps it only if it has a code, at
 * least one unit and a basic unit. ParseNature builds its units with ParseUnit. Codes are
 * uppercased, missing strings become empty, and each unit's factor and offset text is turned into
 * a number and a pair of formulas.
 */
using System;
using System.Globalization;
using System.Text.Json.Nodes;
using Welletec.Measurements.DataModels;

namespace Welletec.Measurements.Internals
{
	internal static class JsonPolynomParser
	{
		public static MeasurementsDto Parse(JsonObject jsonObject)
		{
			var measurementsDto = new MeasurementsDto();
			// A missing or null 'entities' member ends parsing with a dto whose natures are not
			// filled in.
			var entities = jsonObject[@"entities"]?.AsArray();
			if (entities is null)
			{
				return measurementsDto;
			}
			measurementsDto.Natures = ParseNatures(entities);
			return measurementsDto;
		}

		private static System.Collections.Generic.List<NatureDto> ParseNatures(JsonArray jsonArray)
		{
			var natures = new System.Collections.Generic.List<NatureDto>();
			foreach (var item in jsonArray)
			{
				if (item is null)
				{
					continue;
				}
				var nature = ParseNature(item.AsObject());
				// Incomplete natures are dropped rather than returned, because Nature's
				// constructor takes the first basic unit of a top-level nature and could not build
				// one without units or without a basic unit.
				if (String.IsNullOrEmpty(nature.Id) || nature.Units.Count == 0)
				{
					continue;
				}
				var basicUnit = nature.Units.Find(static item => item.IsBasic);
				if (basicUnit is null)
				{
					continue;
				}
				natures.Add(nature);
			}
			return natures;
		}

		private static NatureDto ParseNature(JsonObject jsonObject)
		{
			var nature = new NatureDto();
			// Codes are uppercased here because UnitCollection and NatureCollection uppercase the
			// key on lookup.
			nature.Id = jsonObject["code"]?.GetValue<string>().ToUpper() ?? String.Empty;
			nature.Name = jsonObject["name"]?.GetValue<string>() ?? String.Empty;
			nature.Description = jsonObject["description"]?.GetValue<string>() ?? String.Empty;
			var units = jsonObject["units"]?.AsArray() ?? new();
			foreach (var item in units)
			{
				if (item is null)
				{
					continue;
				}
				var unit = ParseUnit(item.AsObject());
				// A unit with no code stops reading the list, and the nature keeps only the units
				// before it.
				if (String.IsNullOrEmpty(unit.Id))
				{
					return nature;
				}
				nature.Units.Add(unit);
			}
			return nature;
		}

		private static UnitDto ParseUnit(JsonObject jsonObject)
		{
			var unit = new UnitDto();
			unit.Id = jsonObject["code"]?.GetValue<string>().ToUpper() ?? String.Empty;
			unit.Name = jsonObject["name"]?.GetValue<string>() ?? String.Empty;
			unit.Description = jsonObject["description"]?.GetValue<string>() ?? String.Empty;
			unit.IsBasic = jsonObject["isBasic"]?.GetValue<bool>() ?? false;
			unit.Designation = jsonObject["designation"]?.GetValue<string>() ?? String.Empty;

			// Absent fields default to "0", and text that does not parse becomes 0.0.
			var factorString = jsonObject["fromBasicFactor"]?.GetValue<string>() ?? "0";
			var offsetString = jsonObject["fromBasicOffset"]?.GetValue<string>() ?? "0";
			unit.FromBasicFactor = Double.TryParse(factorString, NumberStyles.Float, CultureInfo.InvariantCulture, out var factor) ? factor : 0.0;
			var offset = Double.TryParse(offsetString, NumberStyles.Float, CultureInfo.InvariantCulture, out factor) ? factor : 0.0;
			// With offset 0 both formulas stay empty; with factor 2 and offset 5 they become
			// '*2+5' and '(Param-5)/2'.
			if (Math.Abs(offset) < Double.Epsilon)
			{
				unit.FromBasicFormula = String.Empty;
				unit.ToBasicFormula = String.Empty;
			}
			else
			{
				unit.FromBasicFormula = FormattableString.Invariant($"*{unit.FromBasicFactor}+{offset}");
				unit.ToBasicFormula = FormattableString.Invariant($"(Param-{offset})/{unit.FromBasicFactor}");
			}

			// Every unit gets these four attributes, each with an empty value when its field is
			// absent.
			var sValue = jsonObject["codeOkei"]?.GetValue<string>();
			var attribute = new AttributeDto
			{
				Name = "OKEICode",
				DisplayName = "OKEICode",
				Value = sValue ?? String.Empty,
			};
			unit.Attributes.Add(attribute);

			sValue = jsonObject["internationalDesignationOkei"]?.GetValue<string>();
			attribute = new AttributeDto
			{
				Name = "OKEIIntDesignation",
				DisplayName = "OKEIIntDesignation",
				Value = sValue ?? String.Empty,
			};
			unit.Attributes.Add(attribute);

			sValue = jsonObject["internationalLiteralDesignation"]?.GetValue<string>();
			attribute = new AttributeDto
			{
				Name = "IntLetterCode",
				DisplayName = "IntLetterCode",
				Value = sValue ?? String.Empty,
			};
			unit.Attributes.Add(attribute);

			sValue = jsonObject["literalDesignation"]?.GetValue<string>();
			attribute = new AttributeDto
			{
				Name = "LetterCode",
				DisplayName = "LetterCode",
				Value = sValue ?? String.Empty,
			};
			unit.Attributes.Add(attribute);
			return unit;
		}
	}
}
