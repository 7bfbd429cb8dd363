/*
 * RTF text attribute bound to an owning object. Reads return the cached InnerValue. Writes convert
 * the input with ToRtf and pass it to the owner's SendData together with the class and attribute
 * metadata. The field goes by reference so the owner can update it.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Objects;

internal class RtfString : IRtfString
{
    #region fields
    private ApiObject _owner;
    private ClassMeta _classMeta;
    private AttributeMeta _attributeMeta;
    public string InnerValue;
    #endregion

    #region constructors

    public RtfString(ApiObject apiObject,
                     ClassMeta classMeta,
                     AttributeMeta attributeMeta)
    {
        _owner = apiObject;
        _classMeta = classMeta;
        _attributeMeta = attributeMeta;
    }

    #endregion
    public string Value
    {
        get => InnerValue;

        set => _owner.SendData(_classMeta, _attributeMeta, ref InnerValue, RtfValueTools.ToRtf(value));

    }

    /// <summary>
    /// Derived from the cached value, not from a fresh read through the owner.
    /// </summary>
    public string ToPlainText() => RtfValueTools.ToPlainText(InnerValue);
}
