using System.Collections.Generic;
using System.IO;

namespace Welletec.Plm.Common.Extensions;

/// <summary>Предоставляет реализации стандартных механизмов доступа к текстовым потокам из платформы .NET Framework, расширенных новыми механизмами из .NET Core.</summary>
public static class TextReaderExtensions
{
    /// <summary>Создаёт перечислитель строк текста, содержащегося в объекте, предоставляющем доступ к текстовым потокам.</summary>
    /// <param name="reader">Объект, из которого читаются строки текста.</param>
    public static IEnumerable<string> EnumerateLines(this TextReader reader)
    {
        // A null reader fails only when enumeration starts; the reader is not disposed here.
        string line = reader.ReadLine();

        // ReadLine returns null only at end of input, so empty lines are still yielded.
        while (line is not null)
        {
            yield return line;
            
            line = reader.ReadLine();
        }
    }
}
