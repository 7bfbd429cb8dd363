/*
 * Checks that every catalog group belongs to the same catalog as the top of its parent chain. Scan
 * wraps five kinds of group data as catalog nodes: standard reference, document, viewpoint,
 * property definition and link definition groups. It queues the five lists, and InnerScan compares
 * each group's own catalog with the one GetRightCatalog finds at its topmost ancestor. Mismatches
 * go into a GroupCatalogsErrorCollection and raise ErrorFound. Percent follows the number of
 * groups checked against the total of all five lists.
 */
namespace Welletec.Polynom.Api.Service.Repair.Wrappers.GroupCatalogs;

using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

internal class GroupCatalogsScanner : IScanner
{
    private readonly IObjectIdGenerator _objectIdGenerator;

    public GroupCatalogsScanner(IObjectSpace objectSpace, IObjectIdGenerator objectIdGenerator)
    {
        _objectIdGenerator = objectIdGenerator;
        ObjectSpace = objectSpace;
    }

    public IObjectSpace ObjectSpace { get; }

    public ICoreObjectManager CoreObjectManager => ObjectSpace.CoreObjectManager;
    public IRunTimeModelManager ModelManager => CoreObjectManager.ModelManager;

    public IErrorCollection Scan()
    {
        OperationStarted?.Invoke(Name + " scan begin");
        // This registry is created outside the try block, so a failure here propagates without
        // ExceptionThrown. It is disposed when Scan returns.
        using var wrapperModelRegistry = TicketsModelRegistry.Create(CoreObjectManager.ObjectSpace(), _objectIdGenerator);
        var propertiesModelRegistry = wrapperModelRegistry.PropertiesModelRegistry;
        var errorCollection = new GroupCatalogsErrorCollection(ObjectSpace, propertiesModelRegistry);
        try
        {
            var standartReferenceGroups = CoreObjectManager.AllInstances<IGroupData>()
                .Select(t => propertiesModelRegistry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateReferenceCatalogNode(t))
                .ToList();
            var documentGroups = CoreObjectManager.AllInstances<IDocumentGroupData>()
                .Select(t => propertiesModelRegistry.DocumentsPackageRegistry.ModelObjectsFactory.CreateDocumentCatalogNode(t))
                .ToList();
            var viewpointGroups = CoreObjectManager.AllInstances<IViewpointGroupData>()
                .Select(t => propertiesModelRegistry.ViewpointPackageRegistry.ModelObjectsFactory.CreateViewpointCatalogNode(t))
                .ToList();
            // Property and link definition groups are kept only when their Catalog is of the
            // matching catalog data type. The other three kinds are taken without filtering.
            var propDefGroups = CoreObjectManager.AllInstances<IPropDefGroupData>()
                .Where(t => t.Catalog is IPropDefCatalogData)
                .Select(t => propertiesModelRegistry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreatePropertyDefinitionCatalogNode(t))
                .ToList();
            var linkDefGroups = CoreObjectManager.AllInstances<ILinkDefGroupData>()
                .Where(t => t.Catalog is ILinkDefCatalogData)
                .Select(t => propertiesModelRegistry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkDefinitionCatalogNode(t))
                .ToList();

            var queue = new Queue<IReadOnlyList<IBaseGroup>>();
            queue.Enqueue(standartReferenceGroups);
            queue.Enqueue(documentGroups);
            queue.Enqueue(viewpointGroups);
            queue.Enqueue(propDefGroups);
            queue.Enqueue(linkDefGroups);

            // The total is fixed before scanning. Example: lists of 10, 5, 0, 3 and 2 groups give
            // 20, so after 7 groups Percent is 35.
            _total = queue.Sum(t => t.Count);
            _current = 0;
            while (queue.Count > 0)
            {
                // Passing the field by ref lets Percent see progress while each list is being
                // scanned.
                InnerScan(queue.Dequeue(), errorCollection, ref _current);
            }
        }
        catch (Exception e)
        {
            ExceptionThrown?.Invoke(e);
            Console.WriteLine(e);
            throw;
        }

        _done = true;
        OperationFinished?.Invoke(Name + " scan complete." + '\r' + errorCollection.GetReport());
        return errorCollection;
    }

    private int _current;
    private bool _done;
    private int _total = 1;

    public string Name => "GroupCatalogs";
    public int Percent => _done ? 100 : (int) (100.0 * _current / _total);

    public event Action<string>? OperationStarted;
    public event Action<string>? ErrorFound;
    public event Action<string>? OperationFinished;
    public event Action<Exception>? ExceptionThrown;

    /// <summary>
    /// Follows BaseParentGroup links up to the group that has no parent and returns that group's
    /// catalog. A group without a parent gets its own BaseCatalog back.
    /// </summary>
    public static IBaseCatalog GetRightCatalog(IBaseGroup baseGroup)
    {
        var result = baseGroup;
        while (result.BaseParentGroup is not null)
        {
            result = result.BaseParentGroup;
        }

        return result.BaseCatalog;
    }

    private void InnerScan(IEnumerable<IBaseGroup> groups, GroupCatalogsErrorCollection errors, ref int current)
    {
        foreach (var group in groups)
        {
            var catalog = group.BaseCatalog;
            var rightCatalog = GetRightCatalog(group);
            // The counter advances before the check, so every group counts toward progress whether
            // or not it is flagged.
            current++;
            // Catalogs are compared by reference. Example: a group whose own catalog is C2 but
            // whose top ancestor's catalog is C1 is added as an error. A top-level group is
            // compared with itself and so is never flagged.
            if (!ReferenceEquals(rightCatalog, catalog))
            {
                errors.Add(group);
                ErrorFound?.Invoke(Name);
            }
        }
    }
}
