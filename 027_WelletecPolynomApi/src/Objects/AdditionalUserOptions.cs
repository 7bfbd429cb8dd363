/*
 * Holds per-user options about restricted lists: a managed collection of per-list options plus two
 * Boolean switches that can be read and written. Reads go through RequestData and writes through
 * SendData, each given the same private field by reference. SetValue and GetValue move the two
 * switches in and out by metadata index after the base class has had its turn.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects;

internal sealed class AdditionalUserOptions : ApiObject, IAdditionalUserOptions
{
    public AdditionalUserOptions(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
    {
    }

    public IApiReadOnlyCollection<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists
    {
        get => EnsureManagedCollection<IUserOptionsForRestrictedList>(Meta.AdditionalUserOptions.UserOptionsForRestrictedLists, ref _userOptionsForRestrictedLists);
    }

    public Boolean IsSuitableForAllRestrictedLists
    {
        get => RequestData(Meta.AdditionalUserOptions.IsSuitableForAllRestrictedLists, ref _isSuitableForAllRestrictedLists);
        // SendData receives the backing field by reference together with the new value, so one
        // field serves both the getter and the setter.
        set => SendData(Meta.AdditionalUserOptions.IsSuitableForAllRestrictedLists, ref _isSuitableForAllRestrictedLists, value);
    }

    public Boolean IsWithoutAllRestrictedLists
    {
        get => RequestData(Meta.AdditionalUserOptions.IsWithoutAllRestrictedLists, ref _isWithoutAllRestrictedLists);
        set => SendData(Meta.AdditionalUserOptions.IsWithoutAllRestrictedLists, ref _isWithoutAllRestrictedLists, value);
    }

    /// <summary>
    /// Returns true once some level has consumed the index. The base check comes first, so
    /// inherited fields take priority over the local ones.
    /// </summary>
    protected override Boolean SetValue(Byte index, Object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.AdditionalUserOptions.IsSuitableForAllRestrictedLists.Match(index))
        {
            _isSuitableForAllRestrictedLists = (Boolean)value;
            return true;
        }

        if (Meta.AdditionalUserOptions.IsWithoutAllRestrictedLists.Match(index))
        {
            _isWithoutAllRestrictedLists = (Boolean)value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports only the two writable switches. The collection has no entry here, so an index for it
    /// falls through to false.
    /// </summary>
    protected override Boolean GetValue(Byte index, out Object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.AdditionalUserOptions.IsSuitableForAllRestrictedLists.Match(index))
        {
            value = _isSuitableForAllRestrictedLists;
            return true;
        }

        if (Meta.AdditionalUserOptions.IsWithoutAllRestrictedLists.Match(index))
        {
            value = _isWithoutAllRestrictedLists;
            return true;
        }

        return false;
    }

    private ManagedApiCollection _userOptionsForRestrictedLists;
    private Boolean _isSuitableForAllRestrictedLists;
    private Boolean _isWithoutAllRestrictedLists;
}
