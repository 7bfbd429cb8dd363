namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;

/// <summary>
/// Воспроизводит в журнале событий изменения строк таблиц фабрик элементов для видоточки.
/// </summary>
/// <seealso cref="Welletec.Polynom.Api.Service.ViewpointFactoryTableRowService" />
public class ViewpointFactoryTableRowLogger
{
    private readonly EventLogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewpointFactoryTableRowLogger" /> class
    /// с доступом к журналу событий.
    /// </summary>
    /// <param name="logger">Логгер событий.</param>
    public ViewpointFactoryTableRowLogger(EventLogger logger)
    {
        // One journal writer shared by both row methods.
        _logger = logger;
    }

    #region FactoryTable row

    /// <summary>
    /// Воспроизводит в журнале событий добавление строки таблицы фабрик видоточки.
    /// Воспроизводит в журнале ошибку, если при добавлении строки таблицы фабрик видоточки возникло исключение.
    /// </summary>
    /// <param name="creatingFunc">Действие, выполняющее добавление строки таблицы фабрик видоточки.</param>
    /// <param name="viewpointFactoryTable">Таблица фабрик видоточки.</param>
    public IViewpointFactoryTableRow LogCreating(Func<IViewpointFactoryTableRow> creatingFunc,
        IViewpointFactoryTable viewpointFactoryTable)
    {
        // Both the guid and the name come from the parent table's group, so the entry is tied to
        // the catalog rather than to the new row.
        var catalogGuid = viewpointFactoryTable.ElementFactoryTableRow.ElementFactoryTable.ElementFactory.Group.ParentCatalog.Reference.Id;
        var catalogName = viewpointFactoryTable.ElementFactoryTableRow.ElementFactoryTable.ElementFactory.Group.Name;

        try
        {
            // The row's ObjectId and TypeId can only be taken from the returned row, after
            // creation succeeds.
            var viewpointFactoryTableRow = creatingFunc();
            _logger.AddEventRecord(EventKind.ViewpointFactoryTableRowAdded, [catalogName],
                viewpointFactoryTableRow.ObjectId, viewpointFactoryTableRow.TypeId, catalogGuid);
            return viewpointFactoryTableRow;
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ErrorWhileAddingViewpointFactoryTableRowErrorWhileAdding,
                [catalogName, e.Message], 0, 0, catalogGuid);

            throw;
        }
    }

    /// <summary>
    /// Воспроизводит в журнале событий удаление строки таблицы фабрик видоточки.
    /// Воспроизводит в журнале ошибку, если при удалении строки таблицы фабрик видоточки возникло исключение.
    /// </summary>
    /// <param name="deletingAction">Действие, выполняющее удаление строки таблицы фабрик видоточки.</param>
    /// <param name="viewpointFactoryTableRow">Строка таблицы фабрик видоточки.</param>
    public void LogDeleting(Action deletingAction, IViewpointFactoryTableRow viewpointFactoryTableRow)
    {
        // Resolved before the delete runs, while the row still leads back through its table to the
        // catalog.
        var catalogGuid = GetReferenceId(viewpointFactoryTableRow);
        var catalogName = viewpointFactoryTableRow.ViewpointFactoryTable.ElementFactoryTableRow.ElementFactoryTable.ElementFactory.Group.Name;

        try
        {
            deletingAction();
            _logger.AddEventRecord(EventKind.ViewpointFactoryTableRowDeleted, [catalogName],
                viewpointFactoryTableRow.ObjectId, viewpointFactoryTableRow.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            // The row's own ids are kept in the error entry, as it existed before the failed
            // deletion.
            _logger.AddErrorRecord(EventKind.ErrorWhileDeletingViewpointFactoryTableRowErrorWhileDeleting,
                [catalogName, e.Message], viewpointFactoryTableRow.ObjectId, viewpointFactoryTableRow.TypeId, catalogGuid);

            throw;
        }
    }

    /// <summary>
    /// The chain reaches the same catalog reference used on creation, one level further through the
    /// row's table.
    /// </summary>
    private Guid GetReferenceId(IViewpointFactoryTableRow viewpointFactoryTableRow)
    {
        return viewpointFactoryTableRow.ViewpointFactoryTable.ElementFactoryTableRow.ElementFactoryTable.ElementFactory.Group.ParentCatalog.Reference.Id;
    }

    #endregion
}
