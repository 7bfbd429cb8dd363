/*
 * Wraps granting and revoking a role's administrator status on a reference with event-log records
 * written through the shared EventLogger. Each method first writes a "starting" record, then runs
 * the supplied action. If the action succeeds it writes a completion record; if it throws it
 * writes an error record with the exception message and rethrows. Every record is tagged with the
 * reference's ObjectId, TypeId and Id.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using StandardReferces = Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

public class ReferenceSecurityLogger
{

    private readonly EventLogger _logger;

    public ReferenceSecurityLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Регистрация события назначения роли администратором справочника.
    /// </summary>
    /// <param name="action">Действие, в результате которого, роль будет назначена администратором справочника.</param>
    /// <param name="reference">Справочник.</param>
    /// <param name="role">Роль.</param>
    public void LogReferenceAdminAdding(Action action, StandardReferces.IReference reference, IRole role)
    {
        // The names are read before the action runs, so every record uses the names as they were
        // before the change.
        var referenceName = reference.Name;
        var roleName = role.Name;

        // This record is written outside the try block, so it stays in the log even if the action
        // then fails; a failure therefore leaves a starting record followed by an error record.
        _logger.AddEventRecord(EventKind.ReferenceAdminAdding, new[] { roleName, referenceName }, reference.ObjectId, reference.TypeId, reference.Id);

        try
        {
            action.Invoke();
            _logger.AddEventRecord(EventKind.ReferenceAdminAdded, new[] { roleName, referenceName }, reference.ObjectId, reference.TypeId, reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ReferenceAdminAddingError, new[] { roleName, referenceName, ex.Message }, reference.ObjectId, reference.TypeId, reference.Id);
            // The bare throw keeps the original stack trace, so the caller still gets the failure
            // after it has been logged.
            throw;
        }
    }

    /// <summary>
    /// Регистрация события снятия роли администратора справочника.
    /// </summary>
    /// <param name="action">Действие, в результате которого, роль не будет назначена администратором справочника.</param>
    /// <param name="reference">Справочник.</param>
    /// <param name="role">Роль.</param>
    public void LogReferenceAdminRemoving(Action action, StandardReferces.IReference reference, IRole role)
    {
        var referenceName = reference.Name;
        var roleName = role.Name;

        // Same order as in adding: a starting record, then either a removed record or an error
        // record.
        _logger.AddEventRecord(EventKind.ReferenceAdminRemoving, new[] { roleName, referenceName }, reference.ObjectId, reference.TypeId, reference.Id);

        try
        {
            action.Invoke();
            _logger.AddEventRecord(EventKind.ReferenceAdminRemoved, new[] { roleName, referenceName }, reference.ObjectId, reference.TypeId, reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ReferenceAdminRemovingError, new[] { roleName, referenceName, ex.Message }, reference.ObjectId, reference.TypeId, reference.Id);
            throw;
        }
    }
}
