using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// This is a flags enum, and Default equals None, so it adds no bit. Test ShowOnlyPredefined with
  /// a bitwise check, not with equality.
  /// </summary>
  [Flags]
  public enum TableOptions
  {
    /// <summary>
    /// Без дополнительных параметров
    /// </summary>
    None = 0,

    /// <summary>
    /// Показывать только объекты предопределенных понятий
    /// </summary>
    ShowOnlyPredefined = 1,

    /// <summary>
    /// Параметры по умолчанию
    /// </summary>
    Default = None,
  }
}
