/*
 * Query over a single classifier, with a condition tree, joins, ordering columns and a settable
 * distinct flag. Results come in three forms: typed core objects, raw DataObject records, or a
 * read-only list of identifiers. Count() returns the number of results as an int.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ISearchQuery
  {
    ICoreObjectManager ObjectManager { get; }

    IRunTimeModelManager ModelManager { get; }

    bool IsDistinct { get; set; }

    IRunTimeClassifier Classifier { get; }

    ISearchConditionTree ConditionTree { get; }

    IJoinCollection Joins { get; }

    IOrderByColumnCollection OrderByColumns { get; }

    int Count();

    IEnumerable<TCoreObject> Execute<TCoreObject>(DataObjectLoadType loadType = DataObjectLoadType.Undefined) where TCoreObject : ICoreObject;

    IEnumerable<DataObject> ExecuteAsData(DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    /// <summary>
    /// Unlike the other two Execute methods, this one takes no load type and returns identifiers
    /// only.
    /// </summary>
    IReadOnlyList<CoreObjectIdentifier> Execute();
  }
}
