using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// Catalogue of viewpoints that belongs to a reference; groups of viewpoints are created in it.
/// </summary>
internal class ViewpointCatalog(ApiObjectMeta apiObjectMeta, int objectId)
    : BaseCatalog(apiObjectMeta, objectId), IViewpointCatalog
{
    private IReference _reference;
    private ICatalogSecurity _security;
    private string _classId;
    private IConceptAppointer _superAppointer;
    private bool _isReverseOrder;
    private IHierarchicalTableSettings _tableSettings;
    private bool _tableSettingsAreOverriddenForCurrentUser;
    private IUserTableSettings _tableSettingsForCurrentUser;
    private Welletec.Polynom.Api.Collections.ManagedApiCollection _viewpointGroups;

    public IReference Reference => RequestData(Meta.ViewpointCatalog.Reference, ref _reference);

    // The members the server sends for a viewpoint catalog (ViewpointCatalogImpl.GetValue).
    public ICatalogSecurity Security => RequestData(Meta.ViewpointCatalog, Meta.IntfCatalogWithSecurity.Security, ref _security);

    public string ClassId
    {
        get => RequestData(Meta.ViewpointCatalog, Meta.IntfAbleToHaveClassId.ClassId, ref _classId);
        set => SendData(Meta.ViewpointCatalog, Meta.IntfAbleToHaveClassId.ClassId, ref _classId, value);
    }

    public IConceptAppointer SuperAppointer => RequestData(Meta.ViewpointCatalog, Meta.IntfConceptAppointer.SuperAppointer, ref _superAppointer);

    public bool IsReverseOrder
    {
        get => RequestData(Meta.ViewpointCatalog, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder);
        set => SendData(Meta.ViewpointCatalog, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value);
    }

    public IHierarchicalTableSettings TableSettings => RequestData(Meta.ViewpointCatalog, Meta.IntfStructureItemWithTableSettings.TableSettings, ref _tableSettings);

    public bool TableSettingsAreOverriddenForCurrentUser
    {
        get => RequestData(Meta.ViewpointCatalog, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser, ref _tableSettingsAreOverriddenForCurrentUser);
        set => SendData(Meta.ViewpointCatalog, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser, ref _tableSettingsAreOverriddenForCurrentUser, value);
    }

    public IUserTableSettings TableSettingsForCurrentUser => RequestData(Meta.ViewpointCatalog, Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser, ref _tableSettingsForCurrentUser);

    public IApiReadOnlyCollection<IViewpointGroup> ViewpointGroups =>
        EnsureManagedCollection<IViewpointGroup>(Meta.IntfViewpointGroupOwner.ViewpointGroups, ref _viewpointGroups);

    public IViewpointGroup CreateViewpointGroup(string name, int? iconCode = null, Guid? id = null,
        ObjectStorageType storageType = ObjectStorageType.Persistent)
        => ProxyClient.Execute<IViewpointGroup, IViewpointCatalog>(this,
            Meta.ViewpointCatalog.CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType,
            [name, iconCode, id, (byte)storageType]);

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.ViewpointCatalog.Reference.Match(index))
        {
            _reference = (IReference)value;
            return true;
        }

        if (Meta.IntfCatalogWithSecurity.Security.Match(Meta.ViewpointCatalog, index))
            _security = (ICatalogSecurity)value;
        else if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.ViewpointCatalog, index))
            _classId = (string)value;
        else if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.ViewpointCatalog, index))
            _superAppointer = (IConceptAppointer)value;
        else if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointCatalog, index))
            _isReverseOrder = (bool)value;
        else if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.ViewpointCatalog, index))
            _tableSettings = (IHierarchicalTableSettings)value;
        else if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ViewpointCatalog, index))
            _tableSettingsAreOverriddenForCurrentUser = (bool)value;
        else if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.ViewpointCatalog, index))
            _tableSettingsForCurrentUser = (IUserTableSettings)value;
        else
            return false;
        return true;
    }

    /// <summary>
    /// The settable members, read back when they are sent to the server.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.ViewpointCatalog, index))
            value = _classId;
        else if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointCatalog, index))
            value = _isReverseOrder;
        else if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ViewpointCatalog, index))
            value = _tableSettingsAreOverriddenForCurrentUser;
        else
            return false;
        return true;
    }
}
