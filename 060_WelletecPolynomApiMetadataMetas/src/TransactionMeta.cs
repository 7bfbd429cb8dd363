using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс транзакций.
/// </summary>
public class TransactionMeta : ApiObjectMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Транзакция" ("Transaction").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    public TransactionMeta(ObjectType objectType) : base(objectType)
    {
        // Each operation is registered under its own property name, so renaming a property changes
        // the name clients look it up by.
        Commit = RegisterOperationMeta(nameof(Commit), OperationOptions.None);
        // Only Rollback is marked Unsafe here; Commit, PreCommit and IsActive use no options.
        Rollback = RegisterOperationMeta(nameof(Rollback), OperationOptions.Unsafe);
        IsActive = RegisterOperationMeta(nameof(IsActive), OperationOptions.None);
        PreCommit = RegisterOperationMeta(nameof(PreCommit), OperationOptions.None);
    }

    public OperationMeta Commit { get; }
    public OperationMeta Rollback { get; }
    public OperationMeta IsActive { get; }
    public OperationMeta PreCommit { get; }
}
