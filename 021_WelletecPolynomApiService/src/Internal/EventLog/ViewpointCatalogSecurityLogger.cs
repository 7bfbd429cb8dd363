namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

/// <summary>
/// Воспроизводит в журнале событий изменения прав доступа для видоточки.
/// </summary>
/// <seealso cref="Welletec.Polynom.Api.Service.ViewpointCatalogSecurityService" />
public class ViewpointCatalogSecurityLogger
{
    /// <summary>
    /// Shared journal writer; every method here writes through it and adds no state of its own, so
    /// one instance can serve several operations.
    /// </summary>
    private readonly EventLogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewpointCatalogSecurityLogger" /> class
    /// с доступом к журналу событий.
    /// </summary>
    /// <param name="logger">Логгер событий.</param>
    public ViewpointCatalogSecurityLogger(EventLogger logger)
    {
        _logger = logger;
    }

    #region Rights

    /// <summary>
    /// Воспроизводит в журнале событий добавление права. Воспроизводит в журнале ошибку, если при добавлении права возникло исключение.
    /// </summary>
    /// <param name="action">Действие, выполняющее добавление права.</param>
    /// <param name="catalog">Видоточка.</param>
    /// <param name="role">Роль.</param>
    public void LogRightAdding(Action action, IViewpointCatalog catalog, IRole role)
    {
        // Names and the reference id are read before the action runs, so the entries still carry
        // them if the action changes or removes the catalog or role.
        var catalogName = catalog.Name;
        var roleName = role.Name;
        var catalogGuid = catalog.Reference.Id;

        // Only adding and removing a right write a start entry before the action; setting and the
        // concept methods write only the outcome.
        _logger.AddEventRecord(EventKind.AddingRightToViewpointCatalog, [roleName, catalogName],
            catalog.ObjectId, catalog.TypeId, catalogGuid);

        try
        {
            // If the start entry above throws, the action never runs and no error entry is
            // written.
            action();

            _logger.AddEventRecord(EventKind.RightToViewpointCatalogAdded, [roleName, catalogName],
                catalog.ObjectId, catalog.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            // The error entry repeats the start entry's arguments with the exception message
            // appended, so it lines up with the entry that preceded it.
            _logger.AddErrorRecord(EventKind.ErrorWhileAddingRightToViewpointCatalogErrorWhileAddingRight,
                [roleName, catalogName, e.Message], catalog.ObjectId, catalog.TypeId, catalogGuid);
            // Bare throw rethrows the original exception with its stack trace, so the caller sees
            // the failure unchanged after it is journaled.
            throw;
        }
    }

    /// <summary>
    /// Воспроизводит в журнале событий удаление права. Воспроизводит в журнале ошибку, если при удалении права возникло исключение.
    /// </summary>
    /// <param name="action">Действие, выполняющее удаление права.</param>
    /// <param name="catalog">Видоточка.</param>
    /// <param name="role">Роль.</param>
    public void LogRightRemoving(Action action, IViewpointCatalog catalog, IRole role)
    {
        var catalogName = catalog.Name;
        var roleName = role.Name;
        var catalogGuid = catalog.Reference.Id;

        // Start entry for removal; a failed removal therefore leaves both a start entry and an
        // error entry.
        _logger.AddEventRecord(EventKind.RemovingRightFromViewpointCatalog, [roleName, catalogName],
            catalog.ObjectId, catalog.TypeId, catalogGuid);

        try
        {
            action();

            _logger.AddEventRecord(EventKind.RightFromViewpointCatalogRemoved, [roleName, catalogName],
                catalog.ObjectId, catalog.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ErrorWhileRemovingRightFromViewpointCatalogErrorWhileRemovingRight,
                [roleName, catalogName, e.Message], catalog.ObjectId, catalog.TypeId, catalogGuid);

            throw;
        }
    }

    /// <summary>
    /// Воспроизводит в журнале событий установку права. Воспроизводит в журнале ошибку, если при установке права возникло исключение.
    /// </summary>
    /// <param name="action">Действие, выполняющее установку права.</param>
    /// <param name="catalog">Видоточка.</param>
    /// <param name="role">Роль.</param>
    /// <param name="rightLevel">Уровень права доступа.</param>
    public void LogRightSetting(Action action, IViewpointCatalog catalog, IRole role, RightLevel rightLevel)
    {
        var catalogName = catalog.Name;
        var roleName = role.Name;
        var catalogGuid = catalog.Reference.Id;
        // The display name is resolved before the action, so a failure in that lookup happens
        // before any change is attempted and nothing is journaled.
        var rightLevelName = AccessControlLogger.GetRightLevelDisplayName(rightLevel);

        try
        {
            action();

            // Argument order here is role, level, catalog, unlike the two-argument role, catalog
            // order used for add and remove.
            _logger.AddEventRecord(EventKind.WasSetViewpointCatalogRight, [roleName, rightLevelName, catalogName],
                catalog.ObjectId, catalog.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ErrorWhileSettingViewpointCatalogRight,
                [roleName, rightLevelName, catalogName, e.Message],
                catalog.ObjectId, catalog.TypeId, catalogGuid);

            throw;
        }
    }

    #endregion Rights

    #region Concept rights

    /// <summary>
    /// Воспроизводит в журнале событий добавление права. Воспроизводит в журнале ошибку, если при добавлении права возникло исключение.
    /// </summary>
    /// <param name="action">Действие, выполняющее добавление права.</param>
    /// <param name="viewpointCatalog">Видоточка.</param>
    /// <param name="concept">Понятие.</param>
    public void LogConceptRightAdded(Action action, IViewpointCatalog viewpointCatalog, IConcept concept)
    {
        var viewpointCatalogName = viewpointCatalog.Name;
        var conceptName = concept.Name;
        var catalogGuid = viewpointCatalog.Reference.Id;

        try
        {
            action();

            // The success entry lists the catalog before the concept, while the error entry below
            // lists the concept first; each order has to match its own event kind.
            _logger.AddEventRecord(EventKind.ViewpointCatalogConceptRightAdded, [viewpointCatalogName, conceptName],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ErrorWhileAddingViewpointCatalogConceptRightErrorWhileAddingRight,
                [conceptName, viewpointCatalogName, e.Message],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, catalogGuid);

            throw;
        }
    }

    /// <summary>
    /// Воспроизводит в журнале событий удаление права. Воспроизводит в журнале ошибку, если при удалении права возникло исключение.
    /// </summary>
    /// <param name="action">Действие, выполняющее удаление права.</param>
    /// <param name="viewpointCatalog">Видоточка.</param>
    /// <param name="concept">Понятие.</param>
    public void LogConceptRightRemoved(Action action, IViewpointCatalog viewpointCatalog, IConcept concept)
    {
        var viewpointCatalogName = viewpointCatalog.Name;
        var conceptName = concept.Name;
        var catalogGuid = viewpointCatalog.Reference.Id;

        try
        {
            action();

            _logger.AddEventRecord(EventKind.ViewpointCatalogConceptRightRemoved, [viewpointCatalogName, conceptName],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ErrorWhileRemovingViewpointCatalogConceptRightErrorWhileRemovingRight,
                [conceptName, viewpointCatalogName, e.Message],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, catalogGuid);

            throw;
        }
    }

    /// <summary>
    /// Воспроизводит в журнале событий переопределение права. Воспроизводит в журнале ошибку,
    /// если при переопределении права возникло исключение.
    /// </summary>
    /// <param name="action">Действие, выполняющее переопределение права.</param>
    /// <param name="viewpointCatalog">Видоточка.</param>
    /// <param name="concept">Понятие.</param>
    /// <param name="role">Роль.</param>
    /// <param name="newValue">Новое значение переопределения права.</param>
    public void LogConceptRightOverriding(Action action, IViewpointCatalog viewpointCatalog, IConcept concept, IRole role,
        bool newValue)
    {
        var viewpointCatalogName = viewpointCatalog.Name;
        var conceptName = concept.Name;
        var roleName = role.Name;
        var catalogGuid = viewpointCatalog.Reference.Id;

        try
        {
            action();

            // true journals the right as overridden for the role; false journals the override as
            // removed. The same flag picks the error kind below.
            var eventKind = newValue
                ? EventKind.ViewpointCatalogConceptRightOverriddenBy
                : EventKind.ViewpointCatalogConceptRightOverridingRemoved;

            _logger.AddEventRecord(eventKind, [roleName, conceptName, viewpointCatalogName],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            var eventKind = newValue
                ? EventKind.ErrorWhileOverridingViewpointCatalogConceptRightByErrorWhileOverridingRight
                : EventKind.ErrorWhileViewpointCatalogConceptRightOverridingRemovingErrorWhileRemovingOverridingRight;

            // The message is appended after the same three names, so a success entry and an error
            // entry for one call differ only in kind and that last argument.
            _logger.AddErrorRecord(eventKind, [roleName, conceptName, viewpointCatalogName, e.Message],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, catalogGuid);

            throw;
        }
    }

    /// <summary>
    /// Воспроизводит в журнале событий установку права.
    /// Воспроизводит в журнале ошибку, если при установке права возникло исключение.
    /// </summary>
    /// <param name="action">Действие, выполняющее установку права.</param>
    /// <param name="viewpointCatalog">Видоточка.</param>
    /// <param name="concept">Понятие.</param>
    /// <param name="role">Роль.</param>
    /// <param name="rightLevel">Уровень права доступа.</param>
    public void LogConceptRightSetting(Action action, IViewpointCatalog viewpointCatalog, IConcept concept, IRole role,
        RightLevel rightLevel)
    {
        var viewpointCatalogName = viewpointCatalog.Name;
        var conceptName = concept.Name;
        var roleName = role.Name;
        var catalogGuid = viewpointCatalog.Reference.Id;
        var rightLevelName = AccessControlLogger.GetRightLevelDisplayName(rightLevel);

        try
        {
            action();

            // Four names, role, level, concept, catalog, plus the message on error; keep this
            // order in step with both event kinds.
            _logger.AddEventRecord(EventKind.ViewpointCatalogConceptRightSet,
                [roleName, rightLevelName, conceptName, viewpointCatalogName],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ErrorWhileSettingViewpointCatalogConceptRightErrorWhileSettingRight,
                [roleName, rightLevelName, conceptName, viewpointCatalogName, e.Message],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, catalogGuid);

            throw;
        }
    }

    #endregion Concept rights
}
