using System;

namespace Welletec.Reports.Environment;

/// <summary>
/// Исключение, которое возникает при запросе несуществующего скрипта.
/// </summary>
public class ScriptNotFoundException : Exception
{
    /// <summary>
    /// Конструктор класса.
    /// </summary>
    /// <param name="scriptName">Имя скрипта.</param>
    public ScriptNotFoundException(string scriptName) : base(string.Format(Resources.ScriptsMethod_NotFound, scriptName)) { }
}
