using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

namespace Welletec.Plm.Common.Extensions;

/// <summary>
/// Методы расширения для строк.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Определяет, что строки идентичны независимо от регистра символов.
    /// </summary>
    /// <param name="first">Первая строка.</param>
    /// <param name="second">Вторая строка.</param>
    /// <returns><see langword="true" />, если строки равны без учёта регистра или обе равны <see langword="null" />; иначе <see langword="false" />.</returns>
    public static bool EqualsIgnoreCase(this string first, string second)
    {
        // Two nulls are equal, and exactly one null is unequal.
        if (first == null && second == null)
        {
            return true;
        }

        if ((first == null && second != null) || (first != null && second == null))
        {
            return false;
        }

        // Ordinal comparison folds case per character, without culture rules.
        return first.Equals(second, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Извлекает слово с определённым порядковым номером из строки.
    /// </summary>
    /// <param name="str">Строка, слово в которой необходимо извлечь.</param>
    /// <param name="separator">Символ - разделитель слов.</param>
    /// <param name="wordIndex">Индекс нужного слова.</param>
    /// <returns>Извлечённое слово или пустая строка, если слова с таким индексом нет.</returns>
    public static string ExtractWord(this string str, char separator, int wordIndex)
    {
        var currentStart = 0;

        // For "a;b;c" and wordIndex 1, one pass leaves currentStart 2 and currentIndex 3, giving
        // "b".
        var currentIndex = str.IndexOf(separator);

        // A wordIndex past the last word, or a negative one, never reaches zero here, so an empty
        // string is returned.
        while (currentIndex != -1 && wordIndex != 0)
        {
            wordIndex--;

            currentStart = currentIndex + 1;

            currentIndex = str.IndexOf(separator, currentStart);
        }

        //// Если нужное слово найдено, возвращаем его
        if (wordIndex == 0)
        {
            // Adjacent separators give an empty word; the last word runs to the end of the string.
            return str.Substring(currentStart, currentIndex == -1 ? str.Length - currentStart : currentIndex - currentStart);
        }

        //// Иначе возвращаем пустую строку
        return string.Empty;
    }

    /// <summary>
    /// Индицирует, содержит ли указанная строка только пробельные символы или равна пустой строке.
    /// </summary>
    /// <param name="str">Проверяемая строка.</param>
    /// <returns>True, если строка null, равна <see cref="string.Empty"/>, или содержит только пробельные символы; в противном случае — false.</returns>
    public static bool IsNullOrWhiteSpace(this string str)
    {
        return string.IsNullOrWhiteSpace(str);
    }

    /// <summary>Separates the string to array using ASCII character delimiter.</summary>
    public static string[] Split(this string str, char c, StringSplitOptions options)
    {
        // Delimiters below 128 reuse one cached single-element array created on first use; other
        // characters allocate a new array on every call.
        var characterArray = c < Letters.Length
            ? (Letters[c] ??= [c])
            : [c];

        return str.Split(characterArray, options);
    }

    /// <summary>Separates the string to array using ASCII character delimiter.</summary>
    public static string[] Split(this string str, char c) => str.Split(c, StringSplitOptions.None);

    /// <summary>Создаёт перечислитель строк текста.</summary>
    public static IEnumerable<string> EnumerateLines(this string text)
    {
        // As an iterator, this null check runs only when enumeration starts, not at the call.
        if (text is null) throw new ArgumentNullException(nameof(text));
        // StringReader yields no lines for empty text, so empty text is returned as one empty line
        // instead.
        if (text == string.Empty) { yield return text; yield break; }

        using var stringReader = new StringReader(text);
        foreach (string line in stringReader.EnumerateLines()) yield return line;
    }

    /// <summary>Добавляет перед каждой строкой текста строку смещения.</summary>
    public static string IndentText(this string text, string indent = "    ", int indentLevelsCount = 1)
    {
        if (text is null) throw new ArgumentNullException(nameof(text));
        if (indent is null) throw new ArgumentNullException(nameof(indent));
        if (indentLevelsCount < 0) throw new ArgumentOutOfRangeException(nameof(indentLevelsCount), $"Ожидалось неотрицательное значение, получено -- {indentLevelsCount}.");
        // Empty text returns the indent once, not repeated per level.
        if (text == string.Empty) return indent;

        // Length of the newline written before the first line, which is cut off the result.
        int indentOffset = Environment.NewLine.Length;
        var builder = new StringBuilder(Math.Max(16, indentOffset + indent.Length + text.Length));

        using (var writer = new IndentedTextWriter(new StringWriter(builder), indent))
        {
            writer.Indent = indentLevelsCount;

            foreach (var line in text.EnumerateLines())
            {
                // Writing the newline before each line leaves no trailing newline; at level 1,
                // "a\nb" becomes "    a", newline, "    b".
                writer.WriteLine();
                writer.Write(line);
            }
        }

        return builder.ToString(indentOffset, builder.Length - indentOffset);
    }

    private static readonly char[][] Letters = new char[128][];
}
