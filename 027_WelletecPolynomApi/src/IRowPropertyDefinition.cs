namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Row property definition
  /// </summary>
  public interface IRowPropertyDefinition : IPropertyDefinition
  {
    /// <summary>
    /// Row items
    /// </summary>
    IApiReadOnlyCollection<IRowPropertyDefinitionItem> Items { get; }
  }
}
