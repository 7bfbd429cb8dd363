/*
 * Wraps department operations that callers pass in as delegates, so each one leaves a success
 * record or an error record through the EventLogger given at construction. Every method runs the
 * delegate first and writes the success record only after it returns, so an operation that throws
 * never gets a success record. On failure the error record carries the exception message, and the
 * exception is then rethrown. Guid.Empty is passed as the last argument of every record.
 */
using System;

namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    public class DepartmentLogger
    {
        /// <summary>
        /// Shared by all methods and stored as given, with no null check.
        /// </summary>
        private readonly EventLogger _logger;

        public DepartmentLogger(EventLogger logger)
        {
            _logger = logger;
        }

        public Wrapper.Security.Extensions.Model.IDepartment LogCreating(Func<Wrapper.Security.Extensions.Model.IDepartment> creatingFunc)
        {
            try
            {
                // Object and type identifiers come from the department the delegate returns. If it
                // returns null, reading Name throws inside the try, so the failure is logged as a
                // creation error.
                var department = creatingFunc();

                _logger.AddEventRecord(Wrapper.EventLogRecords.Extensions.Model.EventKind.DepartmentCreating, new[] { department.Name }, department.ObjectId, department.TypeId, Guid.Empty);
                return department;
            }
            catch (Exception exception)
            {
                // A failed creation has no department to describe, so the object and type
                // identifiers are sent as 0 and only the exception message is recorded.
                _logger.AddErrorRecord(Wrapper.EventLogRecords.Extensions.Model.EventKind.DepartmentCreatingError, new[] { exception.Message }, 0, 0, Guid.Empty);
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the real failure rather than a logging wrapper.
                throw;
            }
        }

        public void LogPropertyEditing<T>(Action<Wrapper.Security.Extensions.Model.IDepartment, T?, T?> propertyEditingAction, Wrapper.Security.Extensions.Model.IDepartment department, string displayPropertyName, T? oldValue, T? newValue)
        {
            // The name is read before the edit runs, so renaming a department logs the name it had
            // beforehand.
            var departmentName = department.Name;
            try
            {
                propertyEditingAction(department, oldValue, newValue);

                // Values are turned into text with ToString; a null old or new value becomes a
                // null entry in the argument array.
                _logger.AddEventRecord(Wrapper.EventLogRecords.Extensions.Model.EventKind.DepartmentPropertyEditing, new[] { displayPropertyName, departmentName, oldValue?.ToString(), newValue?.ToString() }, department.ObjectId, department.TypeId, Guid.Empty);
            }
            catch (Exception exception)
            {
                _logger.AddErrorRecord(Wrapper.EventLogRecords.Extensions.Model.EventKind.DepartmentPropertyEditingError, new[] { displayPropertyName, departmentName, oldValue?.ToString(), newValue?.ToString(), exception.Message }, department.ObjectId, department.TypeId, Guid.Empty);
                throw;
            }
        }

        public void LogDeleting(Action deletingAction, Wrapper.Security.Extensions.Model.IDepartment department)
        {
            // The name is read before the delete runs, so the record uses the name the department
            // had at that point.
            var departmentName = department.Name;
            try
            {
                deletingAction();

                _logger.AddEventRecord(Wrapper.EventLogRecords.Extensions.Model.EventKind.DepartmentDeleting, new[] { departmentName }, department.ObjectId, department.TypeId, Guid.Empty);
            }
            catch (Exception exception)
            {
                _logger.AddErrorRecord(Wrapper.EventLogRecords.Extensions.Model.EventKind.DepartmentDeletingError, new[] { departmentName, exception.Message }, department.ObjectId, department.TypeId, Guid.Empty);
                throw;
            }
        }

        public void LogMoving(Action<Wrapper.Security.Extensions.Model.IDepartment> action, Wrapper.Security.Extensions.Model.IDepartment department, string oldParentName, string newParentName)
        {
            var departmentName = department.Name;
            try
            {
                action(department);

                // The parent names are recorded as the caller supplies them; this method does not
                // read them from the department.
                _logger.AddEventRecord(Wrapper.EventLogRecords.Extensions.Model.EventKind.DepartmentMoving, new[] { departmentName, oldParentName, newParentName }, department.ObjectId, department.TypeId, Guid.Empty);
            }
            catch (Exception exception)
            {
                _logger.AddErrorRecord(Wrapper.EventLogRecords.Extensions.Model.EventKind.DepartmentMovingError, new[] { departmentName, oldParentName, newParentName, exception.Message }, department.ObjectId, department.TypeId, Guid.Empty);
                throw;
            }
        }
    }
}
