/*
 * Abstract base for catalogs, with a writable name, a read-only Guid identifier and a
 * default-location query forwarded to ProxyClient.Execute. Both fields come from shared interface
 * metadata matched with Meta.BaseCatalog and are filled by SetValue. Only the name is returned by
 * GetValue.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects;

internal abstract class BaseCatalog : ApiObject, IBaseCatalog
{
    protected BaseCatalog(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
    {
    }

    public String Name
    {
        get => RequestData(Meta.BaseCatalog, Meta.IntfAbleToHaveName.Name, ref _name);
        set => SendData(Meta.BaseCatalog, Meta.IntfAbleToHaveName.Name, ref _name, value);
    }

    public Guid Id
    {
        get => RequestData(Meta.BaseCatalog, Meta.IntfAbleToHaveId.Id, ref _id);
    }

    /// <summary>
    /// Uses the interface-level GetDefaultLocation key with this object as the target and returns
    /// the String result unchanged.
    /// </summary>
    public String GetDefaultLocation() => ProxyClient.Execute<String, IBaseCatalog>(this,
            Meta.IntfLocateableApiObject.GetDefaultLocation);

    protected override Boolean SetValue(Byte index, Object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.IntfAbleToHaveName.Name.Match(Meta.BaseCatalog, index))
        {
            _name = (String)value;
            return true;
        }

        // Unboxing to Guid throws if value is null or of another type, so the incoming id must
        // arrive as a boxed Guid.
        if (Meta.IntfAbleToHaveId.Id.Match(Meta.BaseCatalog, index))
        {
            _id = (Guid)value;
            return true;
        }

        return false;
    }

    protected override Boolean GetValue(Byte index, out Object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.IntfAbleToHaveName.Name.Match(Meta.BaseCatalog, index))
        {
            value = _name;
            return true;
        }

        return false;
    }

    private String _name;
    private Guid _id;
}
