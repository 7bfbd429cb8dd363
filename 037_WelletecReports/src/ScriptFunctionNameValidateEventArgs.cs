namespace Welletec.Reports;

/// <summary>
/// Информация о событии проверки имени функции
/// </summary>
public class ScriptFunctionNameValidateEventArgs : EventArgs
{
    /// <summary>
    /// A name is valid unless a handler sets IsValid to false. ErrorMessage is then used as the
    /// exception text. OldName is null for a function that is still being constructed.
    /// </summary>
    public ScriptFunctionNameValidateEventArgs(string oldName, string newName)
    {
        OldName = oldName;
        NewName = newName;
        IsValid = true;
    }

    /// <summary>
    /// Старое имя
    /// </summary>
    public string OldName { get; }

    /// <summary>
    /// Новое имя
    /// </summary>
    public string NewName { get; }

    /// <summary>
    /// Имя является корректным
    /// </summary>
    public bool IsValid { get; set; }

    /// <summary>
    /// Сообщение об ошибке
    /// </summary>
    public string ErrorMessage { get; set; }
}
