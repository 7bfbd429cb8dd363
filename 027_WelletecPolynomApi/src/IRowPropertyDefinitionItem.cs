namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Row definition item
  /// </summary>
  public interface IRowPropertyDefinitionItem : IDeleteableApiObject, IAbleToHaveId
  {
    /// <summary>
    /// Position
    /// </summary>
    int Position { get; set; }
  }
}
