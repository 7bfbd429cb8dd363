using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;

namespace Welletec.Polynom.Engine.Concurrency
{
    internal partial class ConcurrencyManager
    {
        /// <summary>
        /// Adds or removes an item of a cached many-end collection (a working copy per package, as
        /// for moves); a pair record also carries the association-class object of the link.
        /// </summary>
        private void ApplyUnorderedManyEndChangerData(DataVault dataVault,
            ItemManyEndChangerData changerData, IDictionary<DataObjectMemberKey, DataObjectCollection> manyEndCollections, ICollection<string> logList)
        {
            var key = new DataObjectMemberKey(changerData.Target, changerData.Index);
            if (!manyEndCollections.TryGetValue(key, out var dataObjectCollection))
            {
                if (!dataVault.TryGetDataObjectCollection(changerData.Target, changerData.Index, out var collection))
                {
                    logList?.Add($"{changerData.Target} [{changerData.Index}] missing");
                    return;
                }

                dataObjectCollection = collection.Clone();
                manyEndCollections.Add(key, dataObjectCollection);
            }

            var item = new CoreObjectIdentifierEx(changerData.Item, false);
            if (changerData.Action == (int)ManyEndAction.Remove)
            {
                dataObjectCollection.Remove(item);
            }
            else
            {
                switch (dataObjectCollection)
                {
                    case BaseAssociatedDataObjectCollection associated:
                        var link = changerData is PairManyEndChangerData pair ? pair.AssociationItem : CoreObjectIdentifier.Empty;
                        associated.Add(item, new CoreObjectIdentifierEx(link, false));
                        break;
                    case OrderedDataObjectCollection ordered:
                        ordered.Add(item);
                        break;
                    case SimpleDataObjectCollection simple:
                        simple.Add(item);
                        break;
                }
            }

            logList?.Add($"{changerData.Target} [{changerData.Index}] {(ManyEndAction)changerData.Action} {changerData.Item}");
        }
    }
}
