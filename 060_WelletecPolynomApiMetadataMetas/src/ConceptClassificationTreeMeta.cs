/*
 * Describes the classifier tree type: TreeMeta registers the tree members, and this type adds one
 * Attribute-kind Options member.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Классификатор.
  /// </summary>
  public class ConceptClassificationTreeMeta : TreeMeta
  {
    public ConceptClassificationTreeMeta(
        ObjectType objectType)
      : base(objectType)
    {
      Options = RegisterAttributeMeta("Options", MemberTypes.Attribute);
    }

    /// <summary>
    /// Параметры создания классификатора.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Options { get; }
  }
}
