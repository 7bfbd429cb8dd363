/*
 * Abstract base for groups, with a changeable name, a rich-text description, a Guid id and a
 * parent group. Path, table-creation and default-location calls are forwarded to ProxyClient.
 * Name, description and id use interface metadata resolved with Meta.BaseGroup, while the parent
 * uses the group's own metadata. SetValue fills all four fields, and GetValue reports back the
 * name and the description text.
 */
using System;
using System.Collections.Generic;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects;

internal abstract class BaseGroup : ApiObject, IBaseGroup
{
    protected BaseGroup(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
    {
        // The RtfString is created once per group and bound to this object and the description
        // metadata. Later updates change its InnerValue in place, so every caller holding the
        // returned instance sees them.
        _description = new RtfString(this, Meta.BaseGroup, Meta.IntfAbleToHaveDescription.Description);
    }

    public String Name
    {
        get => RequestData(Meta.BaseGroup, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
        set => SendData(Meta.BaseGroup, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
    }

    public IRtfString Description
    {
        get
        {
            // RequestData fills the wrapper's InnerValue by reference, and then the same wrapper
            // is returned instead of a new object.
            RequestData(Meta.BaseGroup, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
            return _description;
        }
    }

    public Guid Id
    {
        get => RequestData(Meta.BaseGroup, Meta.IntfAbleToHaveId.Id, ref _id);
    }

    public IBaseGroup BaseParentGroup
    {
        get => RequestData(Meta.BaseGroup.BaseParentGroup, ref _baseParentGroup);
    }

    public IReadOnlyList<IApiObject> GetPath() => ProxyClient.GetReadOnlyCollection<IApiObject, IBaseGroup>(this, Meta.BaseGroup.GetPath);

    /// <summary>
    /// Returns an IAsyncOperation handle. The table is that operation's result, not this method's.
    /// </summary>
    public IAsyncOperation<ITable> CreateTableAsync() => ProxyClient.Execute<IAsyncOperation<ITable>, IBaseGroup>(
            this, Meta.BaseGroup.CreateTableAsync);

    public String GetDefaultLocation() => ProxyClient.Execute<String, IBaseGroup>(this, Meta.IntfLocateableApiObject.GetDefaultLocation);

    protected override Boolean SetValue(Byte index, Object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.BaseGroup, index))
        {
            _name = (String)value;
            return true;
        }

        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.BaseGroup, index))
        {
            // Only the wrapper's text is replaced, never the wrapper itself, so the instance
            // already handed out by Description stays current.
            _description.InnerValue = (String)value;
            return true;
        }

        if (Meta.IntfAbleToHaveId.Id.Match(Meta.BaseGroup, index))
        {
            _id = (Guid)value;
            return true;
        }

        if (Meta.BaseGroup.BaseParentGroup.Match(index))
        {
            _baseParentGroup = (IBaseGroup)value;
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

        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.BaseGroup, index))
        {
            value = _name;
            return true;
        }

        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.BaseGroup, index))
        {
            value = _description.InnerValue;
            return true;
        }

        return false;
    }

    private String _name;
    private RtfString _description;
    private Guid _id;
    private IBaseGroup _baseParentGroup;
}
