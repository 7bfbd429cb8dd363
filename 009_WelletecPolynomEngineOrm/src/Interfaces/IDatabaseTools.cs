using System;
using System.Collections.Generic;
using System.Threading;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Orm.DbTools;

namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> База данных. </summary>
public interface IDatabaseTools
{
    /// <summary>
    /// The driver whose connection settings these tools use.
    /// </summary>
    IDriver Driver { get; set; }

    /// <summary> Тип поставщика БД. </summary>
    DbmsTypes ProviderType { get; }

    /// <summary> Сервер. </summary>
    string Server { get; }

    /// <summary> Порт. </summary>
    int Port { get; }

    /// <summary> База данных. </summary>
    string Database { get; }

    /// <summary> Текущая схема. </summary>
    string SchemaName { get; }

    /// <summary> Схема по умолчанию. </summary>
    string DefaultSchemaName { get; }

    /// <summary> Используется ли интегрированная безопасность входа в БД. </summary>
    bool IntegratedSecurity { get; }

    /// <summary> Имя пользователя. </summary>
    string UserId { get; }

    /// <summary> Пароль. </summary>
    string Password { get; }

    /// <summary>
    /// True when the current schema holds no objects; used to decide whether the schema itself may
    /// be dropped.
    /// </summary>
    bool IsEmpty { get; }

    /// <summary> Тестировать соединение.</summary>
    void TestConnection();

    /// <summary>
    /// Checks the connection and reports failure as false instead of throwing.
    /// </summary>
    bool TryCheckConnection();
    bool HaveConnection();
    /// <summary>
    /// Names of the databases on the server.
    /// </summary>
    IEnumerable<string> GetDatabases();
    /// <summary>
    /// dataPath and logPath give where the database files are placed.
    /// </summary>
    void CreateDatabase(string name, string dataPath, string logPath);
    bool IsExistDatabase(string name);
    void DropDatabase(string name);

    /// <summary> Создать схему.</summary>
    void CreateSchema(string name);

    /// <summary> Удалить схему. </summary>
    void DropSchema(string schemaName);

    /// <summary> Очистить данные во всех таблицах схемы. </summary>
    void ClearData();

    /// <summary> Очистить данные во всех таблицах схемы. </summary>
    /// <param name="schemaName"> Схема. </param>
    void ClearData(string schemaName);

    /// <summary> Наличие схемы по имени. </summary>
    /// <param name="schemaName"> Схема. </param>
    bool IsExistsSchema(string schemaName);

    /// <summary> Наличие таблицы. </summary>
    /// <param name="tableName"> Таблица. </param>
    bool IsExistsTable(string tableName);

    /// <summary> Переименовать таблицу. </summary>
    /// <param name="tableName"> Таблица. </param>
    /// <param name="newTableName"> Новое имя таблицы. </param>
    /// <param name="schemaName"> Схема. </param>
    void RenameTable(string tableName, string newTableName, string schemaName);

    /// <summary> Переименовать колонку. </summary>
    /// <param name="tableName"> Таблица. </param>
    /// <param name="columnName"> Колонка. </param>
    /// <param name="newColumnName">Новое имя колонки. </param>
    void RenameColumn(string tableName, string columnName, string newColumnName);

    /// <summary>Наличие ограничения первичного или внешнего ключа. </summary>
    /// <param name="constraintName"> Имя ограничения. </param>
    bool IsExistsConstraint(string constraintName);

    /// <summary> Перестроить индексы. </summary>
    void RebuildAllIndexes(CancellationToken cancellationToken = default);

    /// <summary> Добавить схему по умолчанию в имя логина. </summary>
    /// <param name="login"> Логин. </param>
    string ConvertLogin(string login);

    /// <summary> Есть ли логин? </summary>
    /// <param name="login"> Логин. </param>
    bool ExistsLogin(string login);

    /// <summary> Получить информацию о логине. </summary>
    /// <param name="login"> Логин. </param>
    LoginInfo GetLogin(string login);

    /// <summary> Получить список логинов. </summary>
    List<LoginInfo> GetLogins();

    /// <summary>
    /// With integrated security the password argument is not needed; it defaults to an empty
    /// string.
    /// </summary>
    void CreateLogin(string login, bool integratedSecurity = true, string password = "");


    /// <summary>
    /// Stored password hash of the given login.
    /// </summary>
    PasswordHash GetPasswordHashForLogin(string login);

    /// <summary> Есть ли доступ к БД. </summary>
    void CheckAccessUser();

    /// <summary> Является ли пользователь администратором сервера. </summary>
    /// <param name="login"> Логин.</param>
    bool IsServerAdministrator(string login);

    /// <summary> Получить функцию даты и времени базы данных.</summary>
    DateTime GetDatabaseNow();

    /// <summary> Выполнить запрос </summary>
    /// <param name="script"> Текст запроса</param>
    public void Execute(string script);

    /// <summary> Выполнить запросы </summary>
    /// <param name="scripts"> Тексты запросов</param>
    public void Execute(IList<string> scripts);

    /// <summary> Drop table.</summary>
    /// <param name="table"> Table.</param>
    void DropTable(ITable table);

    /// <summary> Drop column.</summary>
    /// <param name="column"> Column.</param>
    void DropColumn(IColumn column);

    /// <summary> Create table.</summary>
    /// <param name="table"> Table.</param>
    void CreateTable(ITable table);

    /// <summary>
    /// Returns through sql the text of an existing view, so it can be compared or recreated.
    /// </summary>
    bool IsExistsView(string viewName, out string sql);

    void CreateView(IView view);

    void DropView(IView view);

    /// <summary>
    /// Reads the table's structure from the database.
    /// </summary>
    void GetTableInfo(ITable table);

    void CreateColumn(IColumn column);

    void CreateIndex(IIndex index);

    void DropIndex(IIndex index);

    /// <summary>
    /// Renames the index inside the given schema.
    /// </summary>
    void RenameIndex(IIndex index, string indexName, string schemaName);

    void CreatePrimaryKey(IPrimaryKey pk);

    void DropPrimaryKey(IPrimaryKey pk);

    /// <summary>
    /// Checks access and reports failure as false instead of throwing.
    /// </summary>
    bool TryCheckAccessUser();

    /// <summary>
    /// Command text stored under the given name.
    /// </summary>
    string GetCommandText(string name);

    /// <summary>
    /// Views that depend on the table, as pairs of names; they must be dealt with before the table
    /// is changed or dropped.
    /// </summary>
    public IReadOnlyList<(string viewName, string ViewDefinition)> GetDependentViews(ITable table);
}
