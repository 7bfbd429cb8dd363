namespace Welletec.Polynom.Engine.Metamodel.Enums
{
  /// <summary>
  /// Атрибут доступа к элементу
  /// </summary>
  public enum VisibilityKind
  {
    /// <summary>
    /// Доступен любым другим элементам
    /// </summary>
    Public,

    /// <summary>
    /// Доступен всем потомкам предка
    /// </summary>
    Protected,

    /// <summary>
    /// Доступен только для предка
    /// </summary>
    Private,

    /// <summary>
    /// Доступен для предка и всех его потомков
    /// </summary>
    Package
  }
}
