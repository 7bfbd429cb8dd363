/*
 * Wraps position operations so that the caller's delegate does the work and the shared EventLogger
 * records the outcome. A success record follows a normal return. An exception leads to an error
 * record and is then rethrown unchanged. Names of the position, user or role are read before the
 * delegate runs, so the records show them as they were. Records about adding or removing users or
 * roles are filed under that user's or role's ids. The other records use the position's own ids.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using System;
    public class PositionLogger
    {
        /// <summary>
        /// Shared sink for every record this class writes, set once in the constructor.
        /// </summary>
        private readonly EventLogger _logger;

        public PositionLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns the position built by creatingFunc. If creation throws, there is no position to
        /// point at, so the error record uses ids 0 and 0 and carries only the exception message.
        /// </summary>
        public IPosition LogCreating(Func<IPosition> creatingFunc)
        {
            try
            {
                IPosition position = creatingFunc();
                _logger.AddEventRecord(EventKind.SecPositionCreated, new string[] { position.Name }, position.ObjectId, position.TypeId, Guid.Empty);
                return position;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPositionCreatingError, new string[] { e.Message }, 0, 0, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The ?. operator turns null old or new values into null entries. For example, changing a
        /// value from 5 to 7 logs {displayPropertyName, name, "5", "7"}.
        /// </summary>
        public void LogPropertyEditing<T>(Action<IPosition, T, T> propertyEditingAction, IPosition position, string displayPropertyName, T oldValue, T newValue)
        {
            string positionName = position.Name;
            try
            {
                propertyEditingAction(position, oldValue, newValue);
                _logger.AddEventRecord(EventKind.SecPositionEdited, new string[] { displayPropertyName, positionName, oldValue?.ToString(), newValue?.ToString() }, position.ObjectId, position.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPositionEditingError, new string[] { displayPropertyName, positionName, oldValue?.ToString(), newValue?.ToString(), e.Message }, position.ObjectId, position.TypeId, Guid.Empty);
                // A bare throw rethrows the original exception with its stack trace after the
                // error record is written.
                throw;
            }
        }

        /// <summary>
        /// The name is read before deletingAction runs, because the position may not be readable
        /// once it is deleted.
        /// </summary>
        public void LogDeleting(Action deletingAction, IPosition position)
        {
            string positionName = position.Name;
            try
            {
                deletingAction();
                _logger.AddEventRecord(EventKind.SecPositionDeleted, new string[] { positionName }, position.ObjectId, position.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPositionDeletingError, new string[] { positionName, e.Message }, position.ObjectId, position.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The parent names come from the caller as strings and are logged as given. They are not
        /// read from the position after it moves.
        /// </summary>
        public void LogMoving(Action<IPosition> action, IPosition position, string oldParentName, string newParentName)
        {
            string positionName = position.Name;
            try
            {
                action(position);
                _logger.AddEventRecord(EventKind.SecPositionMoved, new string[] { positionName, oldParentName, newParentName }, position.ObjectId, position.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPositionMovingError, new string[] { positionName, oldParentName, newParentName, e.Message }, position.ObjectId, position.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The user is named by GetUserName, and both records are filed under the user's ObjectId
        /// and TypeId rather than the position's.
        /// </summary>
        public void LogUserAdding(Action<IPosition, IUser> action, IPosition position, IUser user)
        {
            string positionName = position.Name;
            // This call happens before the try, so if it throws, the exception reaches the caller
            // without any record being written.
            string userName = GetUserName(user);
            
            try
            {
                // The success record is written only after the action returns. If AddEventRecord
                // itself throws, the catch also writes an error record.
                action(position, user);
                _logger.AddEventRecord(EventKind.SecPositionUserAdded, new string[] { userName, positionName }, user.ObjectId, user.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPositionUserAddingError, new string[] { userName, positionName, e.Message }, user.ObjectId, user.TypeId, Guid.Empty);
                throw;
            }
        }

        public void LogUserRemoving(Action<IPosition, IUser> action, IPosition position, IUser user)
        {
            string positionName = position.Name;
            string userName = GetUserName(user);
            try
            {
                action(position, user);
                _logger.AddEventRecord(EventKind.SecPositionUserRemoved, new string[] { userName, positionName }, user.ObjectId, user.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPositionUserRemovingError, new string[] { userName, positionName, e.Message }, user.ObjectId, user.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Role changes are filed under the role's ObjectId and TypeId. The success record lists
        /// the position name first, then the role name.
        /// </summary>
        public void LogRoleAdding(Action<IPosition, IRole> action, IPosition position, IRole role)
        {
            string positionName = position.Name;
            string roleName = role.Name;
            try
            {
                action(position, role);
                _logger.AddEventRecord(EventKind.SecPositionRoleAdded, new string[] { positionName, roleName }, role.ObjectId, role.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPositionRoleAddingError, new string[] { roleName, positionName, e.Message }, role.ObjectId, role.TypeId, Guid.Empty);
                throw;
            }
        }

        public void LogRoleRemoving(Action<IPosition, IRole> action, IPosition position, IRole role)
        {
            string positionName = position.Name;
            string roleName = role.Name;
            try
            {
                action(position, role);
                _logger.AddEventRecord(EventKind.SecPositionRoleRemoved, new string[] { positionName, roleName }, role.ObjectId, role.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.SecPositionRoleRemovingError, new string[] { positionName, roleName, e.Message }, role.ObjectId, role.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The one place that decides how a user is named in position records. It returns
        /// DisplayName.
        /// </summary>
        private string GetUserName(IUser user)
        {
            return user.DisplayName;

        }
    }
}
