using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> База данных. </summary>
public interface IDatabase : IRelationalElement, IRelationalElementCollection<ISchema>
{
    /// <summary> Создать схему. </summary>
    /// <param name="name"> Имя. </param>
    /// <returns> Схема. </returns>
    ISchema CreateSchema(string name);

    /// <summary> Дефолтная схема. </summary>
    ISchema Schema { get; }

    /// <summary> Создать временную таблицу. </summary>
    /// <param name="oidColumnName"> Имя колонки для идентификатора объекта. </param>
    /// <param name="cidColumnName"> Имя колонки для идентификатора класса. </param>
    ITable CreateVirtualTable(string oidColumnName, string cidColumnName);

    /// <summary>
    /// Creates the temporary table on the given connection, inside the given transaction.
    /// </summary>
    ITable CreateVirtualTable
        (IDbConnection connection, IDbTransaction transaction, string oidColumnName, string cidColumnName);

    /// <summary>
    /// Creates an already described temporary table on the given connection.
    /// </summary>
    void CreateVirtualTable(IDbConnection connection, IDbTransaction transaction, ITable table);

    /// <summary>
    /// The scope supplies the connection and transaction for creating the table.
    /// </summary>
    void CreateVirtualTable(IReadonlyTransactionScope scope, ITable table);

    /// <summary>
    /// Fills a temporary table with object identifiers, one record per element of the list.
    /// </summary>
    void FillVirtualTable(IDbConnection connection, ITable table,
        IReadOnlyList<CoreObjectIdentifier> identityCollection);

    /// <summary>
    /// Same as above, inside the given transaction.
    /// </summary>
    void FillVirtualTable(IDbConnection connection, IDbTransaction transaction, ITable table,
        IReadOnlyList<CoreObjectIdentifier> identityCollection);

    /// <summary>
    /// Drops a table, usually a temporary one, inside the given transaction.
    /// </summary>
    void DropTable(IDbConnection connection, IDbTransaction transaction, ITable table);

    /// <summary> Создать запрос.</summary>
    /// <param name="connection"> Соединение с БД. </param>
    /// <param name="commandText"> Текст запроса. </param>
    /// <param name="commandTimeout"> Таймаут запроса в секундах.</param>
    /// <returns> Запрос. </returns>
    IQuery CreateQuery(IDbConnection connection, string commandText, int commandTimeout = 60);

    /// <summary> Создать запрос.</summary>
    /// <param name="connection"> Соединение с БД. </param>
    /// <param name="transaction"> Транзакция. </param>
    /// <param name="commandText"> Текст запроса. </param>
    /// <param name="commandTimeout"> Таймаут запроса в секундах.</param>
    /// <returns> Запрос. </returns>
    IQuery CreateQuery(IDbConnection connection, IDbTransaction transaction, string commandText,
        int commandTimeout = 60);

    /// <summary> Создать запрос.</summary>
    /// <param name="scope"> Соединение с БД на время транзакции. </param>
    /// <param name="commandText"> Текст запроса. </param>
    /// <param name="commandTimeout"> Таймаут запроса в секундах.</param>
    /// <returns> Запрос. </returns>
    IQuery CreateQuery(IReadonlyTransactionScope scope, string commandText, int commandTimeout = 60);

    /// <summary> Создать запрос.</summary>
    /// <param name="scope"> Соединение с БД на время транзакции. </param>
    /// <param name="commandTimeout"> Таймаут запроса в секундах.</param>
    /// <returns> Запрос. </returns>
    IQuery CreateQuery(IReadonlyTransactionScope scope, int commandTimeout = 60);
}
