namespace Welletec.Polynom.Engine.Metamodel.Enums
{
  /// <summary>
  /// Вид агрегации
  /// </summary>
  public enum AggregationKind
  {
    /// <summary>
    /// Связь указывает только на то, что объекты каким-то образом связаны
    /// </summary>
    None,

    /// <summary>
    /// Часть-целое. Ассоциация в одну сторону - часть владеет целым (целое агрегирует части)
    /// </summary>
    Aggregate,

    /// <summary>
    /// Часть-целое. Часть и целое образуют единый объект и не могут существовать независимо друг от друга
    /// </summary>
    Composite
  }
}
