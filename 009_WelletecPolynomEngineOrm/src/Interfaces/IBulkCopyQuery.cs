using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> Массовая вставка или копирование записей в БД. </summary>
public interface IBulkCopyQuery
{
    IDriver Driver { get; }

    ITable DestinationTable { get; }

    /// <summary>
    /// maxRetries limits repeated attempts to run the copy; five by default.
    /// </summary>
    void Execute(IDataReader dataReader, int maxRetries = 5);

    /// <summary> Выполнить массовую вставку или копирование записей в БД.</summary>
    /// <param name="connection"> Соединение с БД. </param>
    /// <param name="dataReader"> Источник данных. </param>
    void Execute(IDbConnection connection, IDataReader dataReader, int maxRetries = 5);

    /// <summary> Выполнить массовую вставку или копирование записей в БД.</summary>
    /// <param name="connection"> Соединение с БД. </param>
    /// <param name="dataReader"> Источник данных. </param>
    void Execute(IDbConnection connection, IDbTransaction transaction, IDataReader dataReader, int maxRetries = 5);

    /// <summary> Выполнить массовую вставку или копирование записей в БД.</summary>
    /// <param name="scope"> Связь с БД на время транзакции. </param>
    /// <param name="dataReader"> Источник данных. </param>
    void Execute(IReadonlyTransactionScope scope, IDataReader dataReader, int maxRetries = 5);
}
