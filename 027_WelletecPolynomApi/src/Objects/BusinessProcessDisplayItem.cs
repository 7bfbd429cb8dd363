/*
 * Display row for a business process task: accountable user, task name, nature of work, completion
 * state and date, and permission flags, plus the list of users that may become accountable.
 * CurrentAccountableUser is the only writable property, using SendData, and GetValue returns it
 * through GetStrongApiEntity; the remaining fields are read-only and filled by SetValue. Delete
 * removes the item through the base DeleteThis.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal class BusinessProcessDisplayItem : ApiObject, IBusinessProcessDisplayItem
{
    public BusinessProcessDisplayItem( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }

    private IUser _currentAccountableUser;
    public IUser CurrentAccountableUser
    {
        get => RequestData( Meta.BusinessProcessDisplayItem.CurrentAccountableUser, ref _currentAccountableUser );
        set => SendData( Meta.BusinessProcessDisplayItem.CurrentAccountableUser, ref _currentAccountableUser, value );
    }

    private bool _canSetCurrentAccountableUser;
    public bool CanSetCurrentAccountableUser => RequestData(Meta.BusinessProcessDisplayItem.CanSetCurrentAccountableUser, ref _canSetCurrentAccountableUser);

    private string _natureOfWork;
    public string NatureOfWork => RequestData(Meta.BusinessProcessDisplayItem.NatureOfWork, ref _natureOfWork);

    private string _taskName;
    public string TaskName => RequestData(Meta.BusinessProcessDisplayItem.TaskName, ref _taskName);

    private bool _isCompleted;
    public bool IsCompleted => RequestData(Meta.BusinessProcessDisplayItem.IsCompleted, ref _isCompleted);

    /// <summary>
    /// Until SetValue assigns it, _dateOfCompletion holds default(DateTime).
    /// </summary>
    private System.DateTime _dateOfCompletion;
    public System.DateTime DateOfCompletion => RequestData(Meta.BusinessProcessDisplayItem.DateOfCompletion, ref _dateOfCompletion);

    private bool _canDelete;
    public bool CanDelete => RequestData(Meta.BusinessProcessDisplayItem.CanDelete, ref _canDelete);

    public void Delete()
    {
        DeleteThis();
    }

    private ManagedApiCollection _availableAccountableUsers;
    /// <summary>
    /// Candidate users for CurrentAccountableUser come as a managed collection built on demand into
    /// _availableAccountableUsers, with no SetValue branch.
    /// </summary>
    public IApiReadOnlyCollection<IUser> AvailableAccountableUsers => EnsureManagedCollection<IUser>(Meta.BusinessProcessDisplayItem.AvailableAccountableUsers, ref _availableAccountableUsers);

    protected override bool SetValue( byte index, object value )
    {
        // Base indexes are tried first; each of the seven indexes below fills one field. The bool
        // and DateTime unboxing casts throw if value is null or of another type, whereas the
        // string and IUser casts accept null.
        if( base.SetValue( index, value ) ) return true;
        if(Meta.BusinessProcessDisplayItem.CurrentAccountableUser.Match( index ))
        {
            _currentAccountableUser = (IUser) value;
            return true;
        }
        if(Meta.BusinessProcessDisplayItem.CanSetCurrentAccountableUser.Match( index ))
        {
            _canSetCurrentAccountableUser = (bool) value;
            return true;
        }
        if(Meta.BusinessProcessDisplayItem.NatureOfWork.Match( index ))
        {
            _natureOfWork = (string) value;
            return true;
        }
        if(Meta.BusinessProcessDisplayItem.TaskName.Match( index ))
        {
            _taskName = (string) value;
            return true;
        }
        if(Meta.BusinessProcessDisplayItem.IsCompleted.Match( index ))
        {
            _isCompleted = (bool) value;
            return true;
        }
        if(Meta.BusinessProcessDisplayItem.DateOfCompletion.Match( index ))
        {
            _dateOfCompletion = (System.DateTime) value;
            return true;
        }
        if(Meta.BusinessProcessDisplayItem.CanDelete.Match( index ))
        {
            _canDelete = (bool) value;
            return true;
        }
        return false;
    }

    protected override bool GetValue( byte index, out object value )
    {
        if( base.GetValue( index, out value ) ) return true;
        // Only the accountable user is answered here, passed through GetStrongApiEntity; every
        // other index returns false with value as the base call left it.
        if(Meta.BusinessProcessDisplayItem.CurrentAccountableUser.Match( index ))
        {
            value = GetStrongApiEntity( _currentAccountableUser );
            return true;
        }
        return false;
    }
}
