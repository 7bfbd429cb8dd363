/*
 * Parses and rebuilds expressions of the form #Name<arg,arg,...>, where each argument is a quoted
 * string, a nested #expression or a bare reference. Parse cuts off the name and the outer
 * brackets. SplitOclParameters then hides quoted text behind GUID placeholders so that quoted
 * commas and brackets are ignored. ExtractParameterFromOcl peels off one argument at a time and
 * skips commas inside nested brackets. ToString writes the tree back in the same shape.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Welletec.Reports;

public class OclExpression : IOclElement
{
    private string _Name;

    public OclExpression()
    {
        _Name = "NoName";
        Arguments = new List<IOclElement>();
    }

    public string Name
    {
        get => _Name;
        // Rejects a null or empty name, so Parse throws on inputs such as "#" or "#<x>" whose name
        // part is empty.
        set => _Name = string.IsNullOrEmpty(value) ? throw new ArgumentNullException("value", nameof(OclExpression)) : value;
    }

    public List<IOclElement> Arguments { get; }

    /// <summary>
    /// Drops the first character without checking it and assumes the last character closes the
    /// argument list. For example, "#Concat&lt;a,"x"&gt;" gives the name Concat, a reference a and
    /// a string x. Null or empty input yields NoName with no arguments.
    /// </summary>
    public static OclExpression Parse(string expression)
    {
        var oclExpression = new OclExpression();
        if (string.IsNullOrEmpty(expression))
            return oclExpression;

        int parametersStart = expression.IndexOf('<');
        if (parametersStart == -1)
        {
            oclExpression.Name = expression.Substring(1);
        }
        else
        {
            oclExpression.Name = expression.Substring(1, parametersStart - 1);
            foreach (var parameter in SplitOclParameters(expression.Substring(parametersStart + 1,
                                                                              expression.Length - parametersStart - 2)))
            {
                if (parameter.StartsWith("\"") && parameter.EndsWith("\""))
                {
                    // The literal "#13#10" argument becomes the platform newline rather than that
                    // text.
                    if (parameter == "\"#13#10\"")
                        oclExpression.Arguments.Add(new OclString { Value = Environment.NewLine });
                    else
                        oclExpression.Arguments.Add(new OclString { Value = parameter.Substring(1, parameter.Length - 2) });
                }
                else if (parameter.StartsWith("#"))
                {
                    oclExpression.Arguments.Add((IOclElement)OclExpression.Parse(parameter));
                }
                else
                {
                    oclExpression.Arguments.Add(new OclReference { Value = parameter });
                }
            }
        }
        return oclExpression;
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append($"#{_Name}<");
        foreach (var parameter in Arguments)
        {
            switch (parameter)
            {
                case OclExpression exprArg:
                    builder.Append(exprArg);
                    break;
                case OclReference refArg:
                    builder.Append(refArg.Value);
                    break;
                case OclString strArg:
                    builder.Append($"\"{strArg.Value}\"");
                    break;
                default:
                    break;
            }

            // The comparison is by reference, so no comma follows the final argument, and an
            // argument of unknown type still gets its comma.
            if (Arguments.Count > 0 && parameter != Arguments[Arguments.Count - 1])
                builder.Append(",");
        }
        builder.Append(">");
        return builder.ToString();
    }

    /// <summary>
    /// Returns the text before the first delimiter that lies outside the first nested &lt;...&gt;
    /// group and puts the text after it in remain. The delimiter is taken as one character long.
    /// For example, "#F&lt;a,b&gt;,c" skips the comma at index 4, finds the one at index 7, and
    /// returns "#F&lt;a,b&gt;" with remain "c".
    /// </summary>
    private static string ExtractParameterFromOcl(string ocl, string delimiter, out string remain)
    {
        if (string.IsNullOrEmpty(ocl))
        {
            remain = ocl;
            return string.Empty;
        }

        if (string.IsNullOrEmpty(delimiter))
        {
            remain = string.Empty;
            return ocl;
        }

        int delimiterPosition = ocl.IndexOf(delimiter, StringComparison.Ordinal);
        if (delimiterPosition == -1)
        {
            remain = string.Empty;
            return ocl;
        }

        int firstNestedOclPosition = ocl.IndexOf('<');

        if (firstNestedOclPosition == -1 || firstNestedOclPosition > delimiterPosition)
        {
            remain = ocl[(delimiterPosition + 1)..];
            return ocl[..delimiterPosition];
        }

        int currentBracketsCount = 0;
        int bracketCount = 0;
        int lastNestedOclPosition = 0;

        // Counts opening and closing brackets from the first '<'; lastNestedOclPosition stops one
        // character before the matching '>'.
        for (int i = firstNestedOclPosition; i < ocl.Length; ++i)
        {
            if (ocl[i] == '<')
                ++currentBracketsCount;
            else if (ocl[i] == '>')
                ++bracketCount;

            // Анализ, является ли текущий символ закрывающей скобкой, соответствующей открыающемся OCL, или же нет
            if (currentBracketsCount != 0 && currentBracketsCount == bracketCount)
                break;

            lastNestedOclPosition = i;
        }

        delimiterPosition = ocl.IndexOf(delimiter, lastNestedOclPosition, StringComparison.Ordinal);
        if (delimiterPosition == -1)
        {
            remain = string.Empty;
            return ocl;
        }

        remain = ocl[(delimiterPosition + 1)..];
        return ocl[..delimiterPosition];
    }

    private static List<string> SplitOclParameters(string parameters)
    {
        var replacements = new Dictionary<string, string>();
        parameters = OclExpression.ReplaceTextWithQuotes(parameters, replacements);
        var result = new List<string>();
        // Each pass shortens the parameters string, and a trailing comma leaves it empty, so no
        // empty final parameter is added.
        while (parameters.Length > 0)
            result.Add(ExtractParameterFromOcl(parameters, ",", out parameters));
        // Placeholders are restored in each parameter, and because every GUID is unique, each one
        // maps back only to its own quoted text.
        for (int parameterIndex = 0; parameterIndex < result.Count; parameterIndex++)
        {
            foreach (var replacement in replacements)
                result[parameterIndex] = result[parameterIndex].Replace(replacement.Key, replacement.Value);
        }
        return result;
    }

    private static string ReplaceTextWithQuotes(string expression, Dictionary<string, string> replacements)
    {
        return _ParameterWithQuotesRegEx.Replace(expression, match =>
        {
            string replacement = System.Guid.NewGuid().ToString();
            replacements[replacement] = "\"" + match.Groups[1].Value + "\"";
            return replacement;
        });
    }

    /// <summary>
    /// Non-greedy and Singleline, so each quote pairs with the next one, even across line breaks,
    /// and there is no escape handling.
    /// </summary>
    private static readonly Regex _ParameterWithQuotesRegEx = new Regex("\"(.*?)\"", RegexOptions.Singleline | RegexOptions.Compiled);
}
