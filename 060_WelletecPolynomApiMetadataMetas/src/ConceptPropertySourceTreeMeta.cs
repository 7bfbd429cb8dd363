namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Дерево источников характеристики концепта.
  /// </summary>
  public class ConceptPropertySourceTreeMeta : TreeMeta
  {
    /// <summary>
    /// This class adds no members. It exists only to give the tree of concept property sources its
    /// own meta type.
    /// </summary>
    public ConceptPropertySourceTreeMeta(
        ObjectType objectType)
      : base(objectType)
    {
    }
  }
}
