/*
 * Wraps catalog-bound definition data so that its owner group is exposed as a model object and can
 * be reassigned only after checks. Each read of OwnerGroup builds a wrapper from the stored owner
 * node through the common model factory. Each write validates the new group first and then stores
 * that group's data. A data-level change of the owner node is passed on as a change of OwnerGroup.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

using BaseProperties.RowProperties.SimpleRow.Enum;
using Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;

/// <summary>
/// Определение каталога.
/// </summary>
public abstract class CatalogedDefinition : Definition, ICatalogedDefinition
{
    /// <summary>
    /// Taken from the registry once in the constructor and used on every OwnerGroup read to wrap
    /// the raw owner node.
    /// </summary>
    private readonly ICommonModelFactory _commonModelFactory;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="data">Данные.</param>
    /// <param name="registry">Реестр типов.</param>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    protected CatalogedDefinition(ICatalogedDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, registry, subscriptionsManager)
    {
        _commonModelFactory = registry.CommonModelRegistry.ModelObjectsFactory;
    }

    /// <summary>
    /// Родительская группа.
    /// </summary>
    public IDefinitionGroup OwnerGroup
    {
        // The explicit cast throws InvalidCastException if the factory returns an object that does
        // not implement IDefinitionGroup.
        get { return (IDefinitionGroup)_commonModelFactory.Create(Data.OwnerNode); }

        set
        {
            // Validation runs before the assignment, so a rejected group leaves the stored owner
            // node unchanged.
            ValidateChangeOwnerNode(value);
            Data.OwnerNode = value?.Data;
        }
    }

    public new ICatalogedDefinitionData Data
    {
        get { return (ICatalogedDefinitionData)base.Data; }
    }

    private void ValidateChangeOwnerNode(IDefinitionGroup newNode)
    {
        if (newNode == null)
            throw new DefinitionsException(StringResources.DefinitionParentGroupNotInitializedException);

        // A group can move only within its current catalog. If the current owner has a catalog,
        // the new group must reference that same catalog object. If there is no current owner or
        // it has no catalog, any non-null group passes.
        if (OwnerGroup != null &&
            OwnerGroup.DefinitionCatalog != null &&
            !ReferenceEquals(newNode.DefinitionCatalog, OwnerGroup.DefinitionCatalog))
            throw new DefinitionsException(string.Format(StringResources.DefinitionGroupCannotBeIncludedInCatalog, Name));
    }

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            // Turns the data-level OwnerNode change into a change notification for the wrapper's
            // OwnerGroup property.
            case nameof(Data.OwnerNode):
                OnPropertyChanged(nameof(OwnerGroup));
                break;
        }
    }
}
