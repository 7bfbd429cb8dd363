/*
 * Runs an asynchronous refresh of a table object. Create resolves the table from the request's
 * first parameter and returns the new operation's data. Execute refreshes the wrapped table only
 * when it is initialized and otherwise does nothing.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable;

internal class UpdateTableAsyncOperationImpl : RealAsyncOperationImpl
{
    /// <summary>
    /// The table's implementation, whose ObjectManager is also the one passed to the base
    /// constructor.
    /// </summary>
    private readonly TableImpl _tableImpl;

    /// <summary>
    /// The base receives three flags here, where the other operations pass a single false; their
    /// meaning lies in the base class.
    /// </summary>
    public UpdateTableAsyncOperationImpl(TableImpl tableImpl) : base(tableImpl.ObjectManager, Meta.UpdateTableAsyncOperation, true, true, false)
    {
        _tableImpl = tableImpl;
    }

    public override void Execute()
    {
        ITable table = _tableImpl.Table.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ITable>();
        // An uninitialized table is left as it is.
        if (!table.Initialized)
            return;

        table.Refresh();
    }

    /// <summary>
    /// Создает асинхронную операцию
    /// </summary>
    /// <param name="sessionData">Данные сессии</param>
    /// <param name="objectData">Данные объекта операции</param>
    /// <param name="operationImpl">Реализация операции</param>
    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var tableData = (ApiObjectData)objectData.Parameters[0];
        var operation = new UpdateTableAsyncOperationImpl(sessionData.ObjectManager.GetObjectImpl<TableImpl>(tableData));
        operationImpl.ReturnResult(operation.GetData());
    }
}
