/*
 * Runs security-changing operations on document groups and records each outcome in the event log.
 * Every public method first reads names and the parent catalog id from the group, role or concept,
 * then runs the supplied action. If the action returns, it writes a success record through the
 * shared EventLogger; if it throws, it writes an error record that ends with the exception message
 * and rethrows. The logger from the constructor is the only state, and every method uses it.
 * Callers must pass the change itself as the action, because the record kind depends on whether
 * that action throws.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

/// <summary>
/// Организует регистрацию событий, связанных с безопасным доступом к группам документов.
/// </summary>
/// <remarks>
/// Предоставляет собой дополнительный функционал, используемый вместе с <see cref="EventLogger"/>.
/// </remarks>
public class DocumentGroupSecurityLogger
{
    /// <summary>
    /// Логгер.
    /// </summary>
    private readonly EventLogger _logger;

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="logger">Логгер.</param>
    public DocumentGroupSecurityLogger(EventLogger logger)
    {
        // The logger is stored without a null check. A null logger surfaces only when a record is
        // written, which happens after the action has already run.
        _logger = logger;
    }

    /// <summary>
    /// Логгирует установку права.
    /// </summary>
    /// <param name="action">Действие.</param>
    /// <param name="group">Группа, для которой устанавливается право.</param>
    /// <param name="role">Роль, для которой устанавливается право.</param>
    /// <param name="rightLevel">Уровень прав.</param>
    public void LogRightSetting(Action action, IDocumentGroup group, IRole role, RightLevel rightLevel)
    {
        // These values are captured before the try block. If ParentCatalog or Reference is null,
        // the exception occurs before the action runs, and nothing is logged.
        var groupName = group.Name;
        var roleName = role.Name;
        var catalogId = group.ParentCatalog.Reference.Id;
        // The record stores the right level's display text, not the enum value.
        var rightLevelName = AccessControlLogger.GetRightLevelDisplayName(rightLevel);

        try
        {
            // The action must finish before a success record is written. If it throws, control
            // jumps to the catch block, and no success record exists for that call.
            action();
            // The parameters are ordered role, right level, group. The error record keeps this
            // order and appends the exception message as a fourth element.
            _logger.AddEventRecord(EventKind.SetRightDocumentGroup, new[] { roleName, rightLevelName, groupName },
                group.ObjectId, group.TypeId, catalogId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.SetRightDocumentGroupError, new[]
            {
                roleName, rightLevelName, groupName, ex.Message
            }, group.ObjectId, group.TypeId, catalogId);
            // A bare throw keeps the original stack trace, so logging never hides the failure from
            // the caller. If AddErrorRecord itself throws, that exception propagates instead of
            // the original one.
            throw;
        }
    }

    /// <summary>
    /// Логгирует переопределение флага Override.
    /// </summary>
    /// <param name="action">Действие.</param>
    /// <param name="documentGroup">Группа документов.</param>
    /// <param name="role">Роль.</param>
    /// <param name="newValue">Новое значение флага Override.</param>
    public void LogRightOverriding(Action action, IDocumentGroup documentGroup, IRole role, bool newValue)
    {
        var groupName = documentGroup.Name;
        var roleName = role.Name;
        var catalogId = documentGroup.ParentCatalog.Reference.Id;

        try
        {
            action();
            // newValue selects the event kind. For example, true with role "R" and group "G"
            // writes ChangeOverrideDocumentGroupYes with parameters [R, G].
            _logger.AddEventRecord(newValue ? EventKind.ChangeOverrideDocumentGroupYes : EventKind.ChangeOverrideDocumentGroupNo, new[]
            {
                roleName, groupName
            }, documentGroup.ObjectId, documentGroup.TypeId, catalogId);
        }
        catch (Exception ex)
        {
            // The error kind also follows newValue, so a failed attempt to set the flag to false
            // is logged as ChangeOverrideDocumentGroupError_No.
            _logger.AddErrorRecord(newValue ? EventKind.ChangeOverrideDocumentGroupError_Yes : EventKind.ChangeOverrideDocumentGroupError_No, new[]
            {
                roleName, groupName, ex.Message
            }, documentGroup.ObjectId, documentGroup.TypeId, catalogId);
            throw;
        }
    }

    /// <summary>
    /// Логгирует добавление права для понятия.
    /// </summary>
    /// <param name="action">Действие.</param>
    /// <param name="documentGroup">Группа документов.</param>
    /// <param name="concept">Понятие.</param>
    public void LogConceptRightAdded(Action action, IDocumentGroup documentGroup, IConcept concept)
    {
        var groupName = documentGroup.Name;
        var conceptName = concept.Name;
        var catalogId = documentGroup.ParentCatalog.Reference.Id;

        try
        {
            action();
            // The success record lists the group before the concept.
            _logger.AddEventRecord(EventKind.AddConceptDocumentGroup, new[] { groupName, conceptName },
                documentGroup.ObjectId, documentGroup.TypeId, catalogId);
        }
        catch (Exception ex)
        {
            // The error record lists the concept before the group, which is the reverse of the
            // success record, followed by the message. Any consumer that reads parameters by
            // position depends on this order.
            _logger.AddErrorRecord(EventKind.AddConceptDocumentGroupError, new[]
            {
                conceptName, groupName, ex.Message
            }, documentGroup.ObjectId, documentGroup.TypeId, catalogId);
            throw;
        }
    }

    /// <summary>
    /// Логгирует удаление права для понятия.
    /// </summary>
    /// <param name="action">Действие.</param>
    /// <param name="documentGroup">Группа документов.</param>
    /// <param name="concept">Понятие.</param>
    public void LogConceptRightRemoved(Action action, IDocumentGroup documentGroup, IConcept concept)
    {
        var groupName = documentGroup.Name;
        var conceptName = concept.Name;
        var catalogId = documentGroup.ParentCatalog.Reference.Id;

        try
        {
            action();
            // This mirrors the add case: the group comes before the concept on success.
            _logger.AddEventRecord(EventKind.RemoveConceptDocumentGroup, new[] { groupName, conceptName },
                documentGroup.ObjectId, documentGroup.TypeId, catalogId);
        }
        catch (Exception ex)
        {
            // On error the concept comes before the group, then the message, the same as the add
            // error record.
            _logger.AddErrorRecord(EventKind.RemoveConceptDocumentGroupError, new[]
            {
                conceptName, groupName, ex.Message
            }, documentGroup.ObjectId, documentGroup.TypeId, catalogId);
            throw;
        }
    }

    /// <summary>
    /// Логгирует переопределение для права понятия.
    /// </summary>
    /// <param name="action">Действие.</param>
    /// <param name="documentGroup">Группа документов.</param>
    /// <param name="concept">Понятие.</param>
    /// <param name="role">Роль.</param>
    /// <param name="newValue">Новое значение флага Override.</param>
    public void LogConceptRightOverriding(Action action, IDocumentGroup documentGroup, IConcept concept, IRole role, bool newValue)
    {
        var groupName = documentGroup.Name;
        var conceptName = concept.Name;
        var roleName = role.Name;
        var catalogId = documentGroup.ParentCatalog.Reference.Id;

        try
        {
            action();
            // Three parameters are recorded: role, concept, group. newValue chooses between the
            // Yes and No kinds for a concept.
            _logger.AddEventRecord(newValue ? EventKind.ChangeOverrideDocumentGroup_ConceptYes : EventKind.ChangeOverrideDocumentGroup_ConceptNo,
                new[]
            {
                roleName, conceptName, groupName
            }, documentGroup.ObjectId, documentGroup.TypeId, catalogId);
        }
        catch (Exception ex)
        {
            // The error variant adds the message as a fourth element, and its kind follows
            // newValue the same way as on success.
            _logger.AddErrorRecord(newValue ? EventKind.ChangeOverrideDocumentGroupError_Concept_Yes : EventKind.ChangeOverrideDocumentGroupError_Concept_No, new[]
            {
                roleName, conceptName, groupName, ex.Message
            }, documentGroup.ObjectId, documentGroup.TypeId, catalogId);
            throw;
        }
    }

    /// <summary>
    /// Логгирует установку уровня прав для понятия.
    /// </summary>
    /// <param name="action">Действие.</param>
    /// <param name="documentGroup">Группа документов.</param>
    /// <param name="concept">Понятие.</param>
    /// <param name="role">Роль.</param>
    /// <param name="rightLevel">Уровень прав.</param>
    public void LogConceptRightSetting(Action action, IDocumentGroup documentGroup,
        IConcept concept, IRole role, RightLevel rightLevel)
    {
        var groupName = documentGroup.Name;
        var conceptName = concept.Name;
        var roleName = role.Name;
        // The display text is computed before the action, so a failing action still has a level
        // name to report.
        var rightLevelText = AccessControlLogger.GetRightLevelDisplayName(rightLevel);
        var catalogId = documentGroup.ParentCatalog.Reference.Id;

        try
        {
            action();
            // Four parameters are recorded: role, right level text, concept, group.
            _logger.AddEventRecord(EventKind.SetRightDocumentGroup_Concept,
                new[] { roleName, rightLevelText, conceptName, groupName }, documentGroup.ObjectId, documentGroup.TypeId, catalogId);
        }
        catch (Exception ex)
        {
            // The error record repeats the four success parameters and appends the exception
            // message as the fifth.
            _logger.AddErrorRecord(EventKind.SetRightDocumentGroupError_Concept,
                new[] { roleName, rightLevelText, conceptName, groupName, ex.Message }, documentGroup.ObjectId, documentGroup.TypeId, catalogId);
            // The exception is rethrown after logging, so the caller still sees the failure from
            // the action.
            throw;
        }
    }
}
