namespace Welletec.Polynom.Engine.Metamodel.Enums
{
  /// <summary>
  /// Направление (для параметра операции)
  /// </summary>
  public enum DirectionKind
  {
    /// <summary>
    /// Входной параметр операции
    /// </summary>
    In,

    /// <summary>
    /// Выходной параметр операции
    /// </summary>
    Out,

    /// <summary>
    /// Входной и выходной параметр операции
    /// </summary>
    InOut,

    /// <summary>
    /// Выходной параметр, возвращаемый оператором
    /// </summary>
    Return
  }
}
