/*
 * Wraps the stored document catalog data as a model object and exposes its root document groups,
 * its standard reference and its table and security settings. It also works as a property owner
 * scope that counts and lists the documents, document files and table rows under its groups.
 * Counting and ownership checks go through the registry's query system. Item listing walks each
 * root group in turn and drops duplicates. Changes to data members are forwarded as
 * property-change notifications under the wrapper's own property names.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;
using System;
using System.Collections.Generic;
using System.Linq;
using IReference = Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference;
using IReferenceEntry = Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry;
using ISubscriptionsManager = Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

/// <summary>
/// Каталог состава документов.
/// </summary>
public class DocumentCatalog : MultiCatalog, IDocumentCatalog
{
    /// <summary>
    /// Kept from the constructor because the base class receives it separately; every factory,
    /// query and package lookup here goes through it.
    /// </summary>
    private readonly IPropertiesModelRegistry _registry;

    /// <summary>
    /// Passed by ref to MembersFactory.EnsureStoredCollectionMember, which fills the weak reference
    /// on demand; the collection wrapper is built from Data.RootNodes.
    /// </summary>
    private WeakReference<IStoredCollectionMember<IDocumentGroup>> _rootGroupsMember;
    private WeakReference<IStoredCollectionMember<IDocumentGroup>> _documentGroupsMember;

    /// <summary>
    /// Идентификатор класса документа.
    /// </summary>
    public static string LocationClassId => "DocumentCatalogData";

    /// <summary>
    /// Рантайм класс документа.
    /// </summary>
    public static IRunTimeClass LocationDataRunTimeClass => DocumentCatalogData.RunTimeClass();

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="data">Данные каталога.</param>
    /// <param name="registry">Реестр моделей.</param>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    public DocumentCatalog(IDocumentCatalogData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, registry, subscriptionsManager)
    {
        _registry = registry;
    }

    /// <summary>
    /// Данные.
    /// </summary>
    public new IDocumentCatalogData Data => (IDocumentCatalogData)base.Data;

    #region Прикладной интерфейс описателя концепции IConceptAppointer

    /// <inheritdoc />
    public override void OnAppointedFormulaChanged(IAppointedFormula appointedFormula) { }

    #endregion

    /// <inheritdoc />
    public override IRunTimeClass RealizersRunTimeClass => DocumentData.RunTimeClass();

    /// <summary>
    /// These explicit interface members all return the same data object, typed as
    /// IDocumentCatalogData, under each interface's own data type.
    /// </summary>
    IStructureItemWithTableSettingsData IStructureItemWithTableSettings.Data => Data;
    ICatalogWithSecurityData ICatalogWithSecurity.Data => Data;

    string IAbleToHaveChangeableName.Name { get => Name; set => Name = value; }

    #region Прикладной интерфейс свойства StandardReference IStructureItem

    /// <inheritdoc />
    public override IReference DerivedReference => Reference;

    IStructureItemData IStructureItem.Data => Data;

    IOwnerScopeData IOwnerScope.Data => Data;

    #endregion

    #region Прикладной интерфейс свойства Reference

    /// <inheritdoc />
    public override IReference Reference
    {
        // A new reference wrapper is built from the stored data on every read, so two reads may
        // not return the same instance.
        get => _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateStandardReference(Data.StandardReference);
        // Assigning null clears the stored reference instead of throwing.
        set => Data.StandardReference = value?.Data;
    }

    #endregion

    /// <inheritdoc />
    public override void CompleteCreate()
    {
        // The default name and the class id are set before base.CompleteCreate runs.
        Name = StringResources.Documents;
        ClassId = "DOCUMENT";
        base.CompleteCreate();
    }

    /// <inheritdoc />
    public override IBaseGroup CreateNode(string name) => CreateDocumentCatalogNode(name);

    /// <summary>
    /// Корневые группы документов.
    /// </summary>
    public IModelCollection<IDocumentGroup> RootGroups => MembersFactory.EnsureStoredCollectionMember(ref _rootGroupsMember, Data.RootNodes, this).Collection;

    /// <summary>
    /// Создать группу каталога документов.
    /// </summary>
    /// <param name="id">Идентификатор.</param>
    /// <param name="name">Имя.</param>
    /// <returns>Группа каталога документов.</returns>
    public IDocumentGroup CreateDocumentCatalogNode(Guid id, string name) => _registry.DocumentsPackageRegistry.CreateDocumentCatalogNode(id, this, name);

    /// <summary>
    /// Создать группу каталога документов.
    /// </summary>
    /// <param name="name">Имя.</param>
    /// <returns>Группа каталога документов.</returns>
    public IDocumentGroup CreateDocumentCatalogNode(string name) => _registry.DocumentsPackageRegistry.CreateDocumentCatalogNode(this, name);

    #region Прикладной интерфейс области действия IPropertyOwnerScope

    /// <inheritdoc />
    public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        // The catalog identifier, together with the owner type, is the cache key, so each owner
        // type gets its own count.
        var documentCatalogIdentifier = Identifier;

        // A count already cached for this identifier and owner type is returned without running
        // any query.
        if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(documentCatalogIdentifier, out var countInScope))
            return countInScope;

        //Возвращаем кол-во объектов в области действия.
        countInScope = _registry.QueriesSystem
            .RequestDocumentCatalogAsScopeQueriesWhereDocumentCatalogIs<TPropertyOwner>(this)
            .Sum(query => query.Count());

        // The count is cached so later calls with the same cache object skip the queries. For
        // example, two queries yielding 3 and 5 store and return 8.
        scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(documentCatalogIdentifier, countInScope);

        return countInScope;
    }

    /// <inheritdoc />
    public override IList<IContract> GetScopeContracts() => _registry.QueriesSystem.RequestDocumentCatalogScopeContracts(this);

    /// <inheritdoc />
    public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        // The owner type selects which groups of items are produced. An interface owner type
        // enables all three branches below, while a concrete type enables only its own branch.
        var ownerType = new PropertyOwnerType(typeof(T));
        // Shared by every branch and every root group of one enumeration, so an item yields at
        // most once across all of them.
        var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

        //Для родительских узлов в области действия
        if (ownerType.IsInterface || ownerType.IsDocument)
        {
            // This is an iterator, so the root groups are only queried as the caller enumerates.
            foreach (var scopeItems in GetScopeItemsForRootNodes<IDocument>(outScopeItems))
                yield return scopeItems;
        }
        if (ownerType.IsInterface || ownerType.IsFile)
        {
            foreach (var scopeItems in GetScopeItemsForRootNodes<IFile>(outScopeItems))
                yield return scopeItems;
        }
        if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
        {
            foreach (var scopeItems in GetScopeItemsForRootNodes<ITablePropertyRow>(outScopeItems))
                yield return scopeItems;
        }
    }

    /// <summary>
    /// Enumerates each root group as a property owner scope and keeps only items not already in
    /// outScopeItems. Lists that end up empty are skipped.
    /// </summary>
    private IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsForRootNodes<T>(HashSet<IPropertyOwnerScopeItem> outScopeItems) where T : class, IPropertyOwner
    {
        // A fresh cache is created for each owner type and shared by that type's root groups. The
        // caller's cache is not used here.
        var scopesCache = new ScopeTemporaryCacheInformation();
        return RootNodes
            .OfType<IDocumentGroup>()
            .SelectMany(rootNode => ((IPropertyOwnerScope)rootNode).GetScopeItems<T>(scopesCache), (_, scopeItems) => scopeItems
                .Where(outScopeItems.Add)
                .ToList())
            .Where(items => items.Count > 0);
    }

    /// <inheritdoc />
    protected override IEnumerable<ISearchQuery> GetOwnerIdentifiersSearchQuery<T>() => _registry.QueriesSystem.RequestDocumentCatalogAsScopeQueriesWhereDocumentCatalogIs<T>(this);

    /// <inheritdoc />
    protected override bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
    {
        // Membership is decided by the owning document: a document is checked directly, and a file
        // only if its owner is a document.
        switch (propValueOwner)
        {
            case IDocument document:
                return ContainsDocument(document);
            case IFile file:
                return file.FilesOwner is IDocument fileDocument && ContainsDocument(fileDocument);
            // A table row recurses on its owner, so nested rows resolve up to their document or
            // file.
            case ITablePropertyRow tablePropertyRow:
                return ContainsPropertyValueOwner(tablePropertyRow.Owner);
            default:
                // Any other owner kind is never treated as part of this catalog.
                return false;
        }
    }

    private bool ContainsDocument(IDocument document)
    {
        // A document belongs if any of its parent document groups has this catalog as its parent
        // catalog.
        return document.ParentGroups.OfType<IDocumentGroup>().Any(node => node.ParentCatalog == this);
    }
    #endregion

    /// <inheritdoc />
    public override void OnAppointedConceptChangedRecursive() { }

    /// <inheritdoc />
    public override void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept) { }

    /// <inheritdoc />
    public override LocationableObjectInfo LocationableObjectInfo => new DocumentCatalogLocationableObjectInfo(this);

    #region Переопределение для существующих свойств
    /// <inheritdoc />
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        // Base handling runs first, and the switch then adds notifications for the wrapper-level
        // names.
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            // The data member "ReverseHierarchy" is surfaced as IsReverseOrder.
            case "ReverseHierarchy":
                OnPropertyChanged(nameof(IDocumentGroup.IsReverseOrder));
                break;
            case nameof(DocumentCatalogData.ClassId):
                OnPropertyChanged(nameof(ClassId));
                break;
            case nameof(ICatalogWithSecurity.Security):
                OnPropertyChanged(nameof(SecurityStorable));
                break;
            // A changed standard reference also changes the derived parent structure item, so both
            // properties are raised.
            case nameof(DocumentCatalogData.StandardReference):
                OnPropertyChanged(nameof(Reference));
                OnPropertyChanged(nameof(ParentStructureItem));
                break;
            case nameof(IStructureItemWithTableSettingsData.TableSettings):
                OnPropertyChanged(nameof(TableSettingsStorable));
                break;
        }
    }
    #endregion

    /// <summary>
    /// Группы документов.
    /// </summary>
    public IModelCollection<IDocumentGroup> DocumentGroups => MembersFactory.EnsureStoredCollectionMember(ref _documentGroupsMember, Data.RootNodes, this).Collection;
}
