/*
 * Gives a tree object an Options value that is fetched on request, and lets SetValue fill the same
 * cached field from incoming data.
 */
namespace Welletec.Polynom.Api.Objects
{
  using Welletec.Polynom.Api.Metadata.Meta;
  using Welletec.Polynom.Api.Metadata.Metas;

  internal class ClassificationTree : Tree, IClassificationTree
  {
    private ClassificationTreeOptions _options;

    public ClassificationTree(ApiObjectMeta apiObjectMeta, int objectId)
      : base(apiObjectMeta, objectId)
    {
    }

    public ClassificationTreeOptions Options
    {
      get { return RequestData<ClassificationTreeOptions>(Meta.ClassificationTree.Options, ref _options); }
    }

    protected override bool SetValue(byte index, object value)
    {
      // Indexes the base class knows are tried first; only an index the base rejects is matched
      // against Options, and false marks the index as unknown here.
      if (base.SetValue(index, value))
        return true;

      if (Meta.ClassificationTree.Options.Match(index))
      {
        _options = (ClassificationTreeOptions)value;
        return true;
      }

      return false;
    }
  }
}
