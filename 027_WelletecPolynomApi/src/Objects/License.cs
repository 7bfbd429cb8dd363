/*
 * Session-bound, transient license object built from a DeltaInfo. Its description and release
 * permission come from that DeltaInfo, and releasing is handed back to the session.
 */
using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Api.Objects;

internal class License : ApiObject, ILicense
{
    #region fields

    private readonly DeltaInfo _deltaInfo;
    private readonly Session _session;

    #endregion

    #region constructors

    /// <summary>
    /// Each construction takes the next id from the session's generator for the license object
    /// type. The object starts in the Created state.
    /// </summary>
    public License(Session session, DeltaInfo deltaInfo) :
        base(Meta.Meta.License, session.ObjectIdGenerator.GetNextObjectId((int) Meta.Meta.License.ObjectType))
    {
        StorageType = ObjectStorageType.Transient;
        _session = session;
        _deltaInfo = deltaInfo;
        State = ObjectState.Created;
    }

    #endregion

    #region properties

    public DeltaInfo DltInfo => _deltaInfo;
    public string Description => _session.GetDeltaName(_deltaInfo);
    public string Info { get; set; }
    public bool CanReleased => _deltaInfo.CanReleased;

    #endregion

    #region methods

    /// <summary>
    /// When the DeltaInfo forbids release, the call does nothing and raises no error.
    /// </summary>
    public void Release()
    {
        if (CanReleased)
        {
            _session.ReleaseLicense(this);
        }
    }

    /// <summary>
    /// Carries only the object type and identifier, with no extra payload.
    /// </summary>
    public ApiObjectData GetData()
    {
        return new ApiObjectData((ObjectType) Meta.Meta.License.ObjectType, Identifier);
    }

    #endregion
}
