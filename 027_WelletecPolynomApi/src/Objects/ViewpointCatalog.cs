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

    public IReference Reference => RequestData(Meta.ViewpointCatalog.Reference, ref _reference);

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

        return false;
    }
}
