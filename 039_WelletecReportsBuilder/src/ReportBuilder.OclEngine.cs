/*
 * Evaluates text expressions against a data-source object for report output. GetStringByOcl splits
 * an expression into alternatives and resolves each one as a script call, a quoted literal or an
 * attribute reference. Script calls go to the builder's ScriptEngine under the name "ocl_" plus
 * the expression name. References are split into class and attribute names by ParseReference and
 * PopStringPart and read from the object's attributes.
 */
using Welletec.ComplexValues;

namespace Welletec.Reports.Builder;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Ocl-движок – обработчик выражений Ocl
/// </summary>
public class OclEngine
{
	internal OclEngine(ReportBuilder reportBuilder)
	{
		ReportBuilder = reportBuilder ?? throw new ArgumentNullException(nameof(reportBuilder));
	}

	/// <summary>
	/// ReportBuilder, которому принадлежит данный OclEngine
	/// </summary>
	public ReportBuilder ReportBuilder { get; }

	/// <summary>
	/// Получить значение по ocl-выражению/ссылке
	/// </summary>
	/// <param name="ocl">ocl-выражение/ссылка</param>
	/// <param name="dataSource">объект-источник данных</param>
	public string GetStringByOcl(string ocl, ProcessableObject dataSource)
	{
		if (string.IsNullOrEmpty(ocl))
		{
			return string.Empty;
		}

		if (dataSource is null)
		{
			return string.Empty;
		}

		// Alternatives are separated by " || " with spaces and tried left to right, and the first
		// non-empty result wins. Example: Name || "n/a" yields the Name attribute text, or n/a
		// when that text is empty or missing.
		var expressions = ocl.Split(new[] { " || " }, StringSplitOptions.RemoveEmptyEntries);
		var value = string.Empty;
		foreach (var s in expressions)
		{
			if (s.StartsWith("#"))
			{
				value = GetStringByOclExpression(OclExpression.Parse(s), dataSource);
			}
			else if (s.StartsWith("\"") && s.EndsWith("\""))
			{
				value = s[1..^1];
			}
			else
			{
				value = GetStringByReference(s, dataSource);
			}

			if (!string.IsNullOrEmpty(value))
			{
				break;
			}
		}

		return value;
	}

	/// <summary>
	/// Обработать выражение Ocl
	/// </summary>
	public string GetStringByOclExpression(OclExpression expression, ProcessableObject dataSource)
	{
		if (expression is null || dataSource is null)
		{
			return string.Empty;
		}

		if (ReportBuilder.ScriptEngine is null)
		{
			return string.Empty;
		}

		// Only scripts registered in Configuration.Scripts under this name are run; otherwise, or
		// when no script engine is set, the result is empty.
		var scriptName = "ocl_" + expression.Name;

		var arguments = new List<IOclElement>();
		if (!ReportBuilder.Configuration.Scripts.Contains(scriptName))
		{
			return string.Empty;
		}

		foreach (var argument in expression.Arguments)
		{
			// Nested expressions are evaluated first, depth first, and passed to the script as
			// OclString values.
			if (argument is OclExpression expr)
			{
				arguments.Add(new OclString { Value = GetStringByOclExpression(expr, dataSource) });
			}
			else
			{
				arguments.Add(argument);
			}
		}

		// A script result that is not a string becomes an empty string.
		return (!arguments.Any()
			? ReportBuilder.ScriptEngine.Invoke(ReportBuilder.Configuration.Scripts[scriptName], dataSource)
			: ReportBuilder.ScriptEngine.Invoke(ReportBuilder.Configuration.Scripts[scriptName], dataSource, arguments.ToArray())) as string
			?? string.Empty;
	}

	/// <summary>
	/// Получить ComplexValue (CompoundValue или SimpleValue) по ссылке
	/// </summary>
	/// <param name="reference">ссылка</param>
	/// <param name="dataSource">объект-источник данных</param>
	public ComplexValue GetComplexValueByReference(string reference, ProcessableObject dataSource)
	{
		if (string.IsNullOrEmpty(reference))
		{
			return null;
		}

		if (dataSource is null)
		{
			return null;
		}

		string objClassName;
		string objAttributeName;
		var replacements = ParseReference(reference);
		// One part names an attribute of the object's own class; two parts name the class and the
		// attribute, so "[Pipe].Length" gives class Pipe and attribute Length. The object must be
		// an instance of that class and must have the attribute, otherwise the result is null.
		if (replacements.Length == 1)
		{
			objClassName = dataSource.Class;
			objAttributeName = replacements[0];
		}
		else if (replacements.Length >= 2)
		{
			objClassName = replacements[0];
			objAttributeName = replacements[1];
		}
		else
		{
			return null;
		}

		if (!dataSource.IsInstanceOf(objClassName))
		{
			return null;
		}

		if (!dataSource.Attributes.Contains(objAttributeName))
		{
			return null;
		}

		return dataSource.Attributes[objAttributeName].Value;
	}

	/// <summary>
	/// Разбор ссылки на части
	/// </summary>
	/// <param name="reference">ссылка</param>
	/// <returns></returns>
	public string[] ParseReference(string reference)
	{
		if (string.IsNullOrWhiteSpace(reference))
		{
			return Array.Empty<string>();
		}

		try
		{
			// Only two parts are taken: "A.B.C" yields A and B, and the remaining ".C" is ignored.
			var firstPart = PopStringPart(ref reference);
			if (string.IsNullOrEmpty(reference))
			{
				return new[] { firstPart };
			}

			if (!reference.StartsWith("."))
			{
				throw new FormatException();
			}

			reference = reference.Remove(0, 1);
			var secondPart = PopStringPart(ref reference);
			return new[] { firstPart, secondPart };
		}
		catch
		{
			// Any exception lands here. PopStringPart has already consumed the parsed parts
			// through ref, so the single part that is logged and returned is the unconsumed
			// remainder, for example "[B" for "A.[B".
			ReportBuilder.Logger.Warn(string.Format(Resources.FailedToParseReference, reference));
		}

		return new[] { reference };
	}

	/// <summary>
	/// Получить значения атрибута source как строку по ссылке
	/// </summary>
	/// <param name="reference">ссылка</param>
	/// <param name="dataSource">объект-источник данных</param>
	public string GetStringByReference(string reference, ProcessableObject dataSource)
	{
		var complexObj = GetComplexValueByReference(reference, dataSource);
		// The value is formatted with the configured ObjectOutputFormat, and a missing value gives
		// an empty string.
		return complexObj != null ? complexObj.ToReportString(ReportBuilder.Configuration.ObjectOutputFormat) : string.Empty;
	}

	internal static string PopStringPart(ref string value)
	{
		string result;
		// A bracketed part runs to the first "]" and may contain dots, so "[a.b].c" yields "a.b"
		// and leaves ".c".
		if (value.StartsWith("["))
		{
			var closingBracketIndex = value.IndexOf("]", StringComparison.Ordinal);
			if (closingBracketIndex < 0)
			{
				throw new FormatException();
			}

			result = value.Substring(1, closingBracketIndex - 1);
			value = value.Substring(closingBracketIndex + 1);
		}
		else
		{
			var pointIndex = value.IndexOf(".", StringComparison.Ordinal);
			// A dot at position 0, or no dot at all, makes the whole value one part.
			if (pointIndex > 0)
			{
				result = value.Substring(0, pointIndex);
				value = value.Substring(pointIndex);
			}
			else
			{
				result = value;
				value = string.Empty;
			}
		}

		// Brackets left inside a part, as in "a]b", are rejected.
		if (result.IndexOfAny(new[] { '[', ']' }) >= 0)
		{
			throw new FormatException();
		}

		return result;
	}
}
