/*
 * Represents a session records group that is read-only from this side. Its transaction groups come
 * from a managed collection. Its result, user, module name and machine name are read through
 * RequestData, with the backing field passed by reference. SetValue is the only place those fields
 * are written, and it matches each incoming meta index to one of them. There are no setters and no
 * GetValue override, so nothing here sends these values back.
 */
namespace Welletec.Polynom.Api.Objects;


using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Base;

internal class SessionRecordsGroup : TimedRecordsGroup, ISessionRecordsGroup
{
    private ManagedApiCollection _transactionRecordsGroups;
    private SessionRecordsGroupResult _sessionResult;
    private IUser _user;
    private string _moduleName;
    private string _machineName;

    public SessionRecordsGroup(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public IApiReadOnlyCollection<ITransactionRecordsGroup> TransactionRecordsGroups =>
        EnsureManagedCollection<ITransactionRecordsGroup>(Meta.SessionRecordsGroup.TransactionRecordsGroups, ref _transactionRecordsGroups);

    public SessionRecordsGroupResult SessionResult => RequestData(Meta.SessionRecordsGroup.SessionResult, ref _sessionResult);
    public IUser User => RequestData(Meta.SessionRecordsGroup.User, ref _user);
    public string ModuleName => RequestData(Meta.SessionRecordsGroup.ModuleName, ref _moduleName);
    public string MachineName => RequestData(Meta.SessionRecordsGroup.MachineName, ref _machineName);

    public void Delete()
    {
        // Delete only forwards to the inherited DeleteThis, and no field here is cleared.
        DeleteThis();
    }

    protected override bool SetValue(byte index, object value)
    {
        // The base class gets the index first, so inherited fields take priority over the checks
        // below.
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.SessionRecordsGroup.SessionResult.Match(index))
        {
            _sessionResult = (SessionRecordsGroupResult)value;
        }
        else if (Meta.SessionRecordsGroup.User.Match(index))
        {
            _user = (IUser)value;
        }
        else if (Meta.SessionRecordsGroup.ModuleName.Match(index))
        {
            _moduleName = (string)value;
        }
        else if (Meta.SessionRecordsGroup.MachineName.Match(index))
        {
            _machineName = (string)value;
        }
        else
        {
            return false;
        }

        return true;
    }
}
