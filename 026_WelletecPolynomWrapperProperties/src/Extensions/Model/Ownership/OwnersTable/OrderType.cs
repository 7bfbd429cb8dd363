namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// None comes first, so default(OrderType) means the column is not sorted.
  /// </summary>
  public enum OrderType
  {
    /// <summary>
    /// Упорядочивание по умолчанию
    /// </summary>
    None,

    /// <summary>
    /// Упорядочивание отсортированного столбца происходит по возрастанию
    /// </summary>
    Asc,

    /// <summary>
    /// Упорядочивание отсортированного столбца происходит по убыванию
    /// </summary>
    Desc,
  }
}
