/*
 * Wraps a stored scope record for a link definition end as a model object, and reads and writes
 * its options, link definition end and scope straight through to that record. Getters build
 * wrapper objects through the registry's factories from the stored data. Setters store only the
 * wrapped data, or null. When the record reports a changed member, the change is raised again
 * under this object's own property names, so listeners bound to the wrapper are notified.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

/// <summary>
/// Класс описывает область применения определения связанных элементов
/// </summary>
public class LinkDefinitionEndScope: ModelObject, ILinkDefinitionEndScope
{
    private readonly IPropertiesModelRegistry _registry;
    public LinkDefinitionEndScope(ILinkDefinitionEndScopeData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    /// <summary>
    /// Свойство возвращает данные
    /// </summary>
    public new ILinkDefinitionEndScopeData Data => (ILinkDefinitionEndScopeData)base.Data;

    /// <summary>
    /// Свойство для доступа к параметрам области применения связанных элементов
    /// </summary>
    public LinkDefinitionEndScopeOptions Options
    {
        get
        {
            return Data.Options;
        }
        set
        {
            Data.Options = value;
        }
    }

    /// <summary>
    /// Свойство для доступа к определению связанных элементов
    /// </summary>
    public ILinkDefinitionEnd LinkDefinitionEnds
    {
        get
        {
            // Each read asks the links package factory for a wrapper of the stored data, and this
            // object keeps no reference to it.
            return _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkDefinitionEnd(Data.LinkDefinitionEnds);
        }
        set
        {
            // Only the underlying data is kept, so the wrapper instance passed in is not the one a
            // later get returns.
            Data.LinkDefinitionEnds = value != null ? value.Data : null;
        }
    }

    /// <summary>
    /// Свойство для доступа к областям текущей области связи
    /// </summary>
    public ILinkScope LinkScopes
    {
        get
        {
            // Uses the general model factory and casts its result, so data that does not produce
            // an ILinkScope throws here.
            return (ILinkScope)_registry.ModelObjectsFactory.Create(Data.Scopes);
        }
        set
        {
            Data.Scopes = value != null ? value.Data : null;
        }
    }
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        // Data member names are mapped to wrapper property names, so Scopes is raised as
        // LinkScopes. Any other member name raises nothing beyond the base handling.
        switch(memberName)
        {
            case nameof(Data.Options):
                {
                    OnPropertyChanged(nameof(Options));
                    break;
                }
            case nameof(Data.LinkDefinitionEnds):
                {
                    OnPropertyChanged(nameof(LinkDefinitionEnds));
                    break;
                }
            case nameof(Data.Scopes):
                {
                    OnPropertyChanged(nameof(LinkScopes));
                    break;
                }
        }
    }
}
