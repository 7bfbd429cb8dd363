/*
 * Splits a constructor location string of the form "…ef::code:substring" into its code and
 * substring, and returns an empty array when the string has another shape.
 */
using System;

namespace Welletec.Polynom.Common.ComponentConstructor;

public class ComponentConstructorFunctions
{
    private const string Ef = "ef::";
    private const char BracketBegin = '[';
    private const char BracketEnd = ']';
    private const char ParamSeparator = ';';
    private const char LocationSeparator = ':';

    /// <returns> Возвращает массив из 2х елементов: 0-й - код, 1-й - подстрока </returns>
    public static string[] GetCodeAndSubstringsInConstructorLocationString(string constructorLocation)
    {
        // Exactly one "ef::" marker is required: "x ef::A1:b:c" yields ["A1", "b:c"], while no
        // marker or several markers give an empty array.
        var sourceComponents = constructorLocation.Split([Ef], StringSplitOptions.None);
        if (sourceComponents.Length != 2)
            return Array.Empty<string>();

        var locationComponents = sourceComponents[1].Split([":"], 2, StringSplitOptions.None);
        if (locationComponents.Length != 2)
            return Array.Empty<string>();
        
        return locationComponents;        
    }

    /// <summary>
    /// An empty array from the parser means parsing failed, so this checks for the two-element
    /// result.
    /// </summary>
    public static bool IsLocationParsingResultValid(string[] substrings)
    {
        return substrings.Length == 2;
    }
}
