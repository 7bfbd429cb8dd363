namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Scope tree
  /// </summary>
  public interface IScopeTree : ITree
  {
    /// <summary>
    /// Link definition end for concept referencing
    /// </summary>
    ILinkDefinitionEnd LinkDefinitionEnd { get; }

    /// <summary>
    /// Options
    /// </summary>
    ScopeTreeOptions Options { get; }

    /// <summary>
    /// Kind
    /// </summary>
    ScopeTreeKind Kind { get; }
  }
}
