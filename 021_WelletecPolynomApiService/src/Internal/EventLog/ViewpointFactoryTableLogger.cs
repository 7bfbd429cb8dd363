namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;

/// <summary>
/// Воспроизводит в журнале событий изменения таблиц фабрик элементов для видоточки.
/// </summary>
/// <seealso cref="Welletec.Polynom.Api.Service.ViewpointFactoryTableService" />
public class ViewpointFactoryTableLogger
{
    private readonly EventLogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewpointFactoryTableLogger" /> class
    /// с доступом к журналу событий.
    /// </summary>
    /// <param name="logger">Логгер событий.</param>
    public ViewpointFactoryTableLogger(EventLogger logger)
    {
        _logger = logger;
    }

    #region FactoryTable

    /// <summary>
    /// Воспроизводит в журнале событий добавление таблицы фабрик видоточки.
    /// Воспроизводит в журнале ошибку, если при добавлении таблицы фабрик видоточки возникло исключение.
    /// </summary>
    /// <param name="creatingFunc">Действие, выполняющее добавление таблицы фабрик видоточки.</param>
    /// <param name="elementFactoryTableRow">Строка таблицы фабрик элементов.</param>
    public IViewpointFactoryTable LogCreating(Func<IViewpointFactoryTable> creatingFunc,
        IElementFactoryTableRow elementFactoryTableRow)
    {
        // The journal is keyed by the group's parent catalog reference, taken from the source row
        // because the new table does not exist until the call returns.
        var catalogGuid = elementFactoryTableRow.ElementFactoryTable.ElementFactory.Group.ParentCatalog.Reference.Id;
        var viewpointFactoryTableName = elementFactoryTableRow.ElementFactoryTable.ElementFactory.Group.Name;

        try
        {
            // ObjectId and TypeId come from the created table, so they are only known once
            // creation succeeds.
            var viewpointFactoryTable = creatingFunc();
            _logger.AddEventRecord(EventKind.ViewpointFactoryTableAdded, [viewpointFactoryTableName],
                viewpointFactoryTable.ObjectId, viewpointFactoryTable.TypeId, catalogGuid);
            return viewpointFactoryTable;
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ErrorWhileAddingViewpointFactoryTableErrorWhileAdding,
                [viewpointFactoryTableName, e.Message], 0, 0, catalogGuid);

            throw;
        }
    }

    /// <summary>
    /// Воспроизводит в журнале событий удаление таблицы фабрик видоточки.
    /// Воспроизводит в журнале ошибку, если при удалении таблицы фабрик видоточки возникло исключение.
    /// </summary>
    /// <param name="deletingAction">Действие, выполняющее удаление таблицы фабрик видоточки.</param>
    /// <param name="viewpointFactoryTable">Таблица фабрик видоточки.</param>
    public void LogDeleting(Action deletingAction, IViewpointFactoryTable viewpointFactoryTable)
    {
        // Deletion keys the entry by the group's parent catalog reference, reached through the
        // table, the same reference used on creation.
        var catalogGuid = GetReferenceId(viewpointFactoryTable);
        // Read before deletion, so the chain is still reachable when the name is needed.
        var viewpointFactoryTableName = viewpointFactoryTable.ElementFactoryTableRow.ElementFactoryTable.ElementFactory.Group.Name;

        try
        {
            deletingAction();
            _logger.AddEventRecord(EventKind.ViewpointFactoryTableDeleted, [viewpointFactoryTableName],
                viewpointFactoryTable.ObjectId, viewpointFactoryTable.TypeId, catalogGuid);
        }
        catch (Exception e)
        {
            // Unlike creation, the error entry keeps the table's own ids, since the table existed
            // before the attempt.
            _logger.AddErrorRecord(EventKind.ErrorWhileDeletingViewpointFactoryTableErrorWhileDeleting,
                [viewpointFactoryTableName, e.Message], viewpointFactoryTable.ObjectId, viewpointFactoryTable.TypeId, catalogGuid);

            throw;
        }
    }

    private Guid GetReferenceId(IViewpointFactoryTable viewpointFactoryTable)
    {
        return viewpointFactoryTable.ElementFactoryTableRow.ElementFactoryTable.ElementFactory.Group.ParentCatalog.Reference.Id;
    }

    #endregion
}
