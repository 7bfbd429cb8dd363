/*
 * Runs each permission operation through a delegate from the caller and logs the outcome through
 * the shared EventLogger. If the delegate returns, a success record is added. If it throws, an
 * error record is added and the same exception is rethrown. Each record holds an EventKind, an
 * array of string arguments, the affected object's id and type id, and Guid.Empty.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;
    using System;
    public class PermissionLogger
    {
        /// <summary>
        /// Shared sink for success and error records, set once in the constructor.
        /// </summary>
        private readonly EventLogger _logger;

        public PermissionLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns whatever creatingFunc produced. A failed create has no permission to point at,
        /// so the error record uses 0 for both ids and carries only the exception message.
        /// </summary>
        public IPermission LogCreating(Func<IPermission> creatingFunc)
        {
            try
            {
                IPermission permission = creatingFunc();
                _logger.AddEventRecord(EventKind.SecPermissionCreated, new string[] { permission.Name }, permission.ObjectId, permission.TypeId, Guid.Empty);
                return permission;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPermissionCreatingError, new string[] { e.Message }, 0, 0, Guid.Empty);
                // A bare throw keeps the original stack trace, so callers see the same exception
                // they would see without the logger.
                throw;
            }
        }

        public void LogPropertyEditing<T>(Action<IPermission, T, T> propertyEditingAction, IPermission permission, string displayPropertyName, T oldValue, T newValue)
        {
            // The name is read before the edit, so both records show it as it was before the
            // action ran, even when the edited property is the name itself.
            string permissionName = permission.Name;
            try
            {
                // AddEventRecord sits inside the same try, so if it throws, the catch also writes
                // an error record.
                propertyEditingAction(permission, oldValue, newValue);
                // The ?. operator turns null values into null entries. For example, changing a
                // value from 5 to 7 logs {displayPropertyName, name, "5", "7"}.
                _logger.AddEventRecord(EventKind.SecPermissionEdited, new string[] { displayPropertyName, permissionName, oldValue?.ToString(), newValue?.ToString() }, permission.ObjectId, permission.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPermissionEditingError, new string[] { displayPropertyName, permissionName, oldValue?.ToString(), newValue?.ToString(), e.Message }, permission.ObjectId, permission.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as LogPropertyEditing, but the records leave out oldValue and
        /// newValue, which are only passed on to the action.
        /// </summary>
        public void LogPropertyEditingWithoutValues<T>(Action<IPermission, T, T> propertyEditingAction, IPermission permission, string displayPropertyName, T oldValue, T newValue)
        {
            string permissionName = permission.Name;
            try
            {
                propertyEditingAction(permission, oldValue, newValue);
                _logger.AddEventRecord(EventKind.SecPermissionEditedWithoutValues, new string[] { displayPropertyName, permissionName }, permission.ObjectId, permission.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPermissionEditingWithoutValuesError, new string[] { displayPropertyName, permissionName, e.Message }, permission.ObjectId, permission.TypeId, Guid.Empty);
                throw;
            }
        }

        public void LogDeleting(Action deletingAction, IPermission permission)
        {
            // The name is captured before deletingAction runs, because afterwards the permission
            // may no longer be readable.
            string permissionName = permission.Name;
            try
            {
                deletingAction();
                _logger.AddEventRecord(EventKind.SecPermissionDeleted, new string[] { permissionName }, permission.ObjectId, 0, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPermissionDeletingError, new string[] { permissionName, e.Message }, permission.ObjectId, permission.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The bool values are logged as "True" or "False". For example, turning a permission on
        /// for a role logs {permission, role, "False", "True"}.
        /// </summary>
        public void LogPermissionForRoleChanging(Action changingAction, IPermission permission, IRole role, bool oldValue, bool newValue)
        {
            string permissionName = permission.Name;
            string roleName = role.Name;
            try
            {
                changingAction();
                _logger.AddEventRecord(EventKind.SecPermissionForRoleChanged, new string[] { permissionName, roleName, oldValue.ToString(), newValue.ToString() }, permission.ObjectId, permission.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPermissionForRoleChangingError, new string[] { permissionName, roleName, oldValue.ToString(), newValue.ToString(), e.Message }, permission.ObjectId, permission.TypeId, Guid.Empty);
                throw;
            }
        }
    }
}
