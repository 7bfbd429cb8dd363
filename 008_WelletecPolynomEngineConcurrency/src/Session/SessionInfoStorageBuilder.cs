using System;
using System.Data;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Concurrency.Session
{    
    /// <summary>
    /// Построитель пакета таблиц отвечающих за мультисессионность.
    /// </summary>
    public class SessionInfoStorageBuilder : StorageBuilder
	{    
        #region Id
        /// <summary>
        /// Таблица хранящая информацию о сессиях.
        /// </summary>
        public const string SiSession = "MU_SESSION";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая Id сессии.
        /// </summary>
        public const string SiSessionId = "SESSIONID";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая имя пользователя.
        /// </summary>
        public const string SiUserName = "USERNAME";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая имя модуля.
        /// </summary>
        public const string SiModuleName = "MODULENAME";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая имя машины.
        /// </summary>
        public const string SiMachineName = "MACHINENAME";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая время старта сессии.
        /// </summary>
        public const string SiStartTime = "STARTTIME";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая время последнего времени активности сессии.
        /// </summary>
        public const string SiActiveTime = "ACTIVETIME";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая время последнего обновления данных для сессии.
        /// </summary>
        public const string SiLastRefreshTime = "LASTREFRESHTIME";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая информацию о том, установлен ли режим
        /// монопольного доступа для сессии.
        /// </summary>
        public const string SiIsExclusive = "ISEXCLUSIVE";

        /// <summary>
        /// Колонка таблицы <see cref="SiSession"/> хранящая состояние сессии.
        /// </summary>
        public const string SiState = "STATE";
        #endregion

        #region Lifecycle
        /// <summary>
        /// Построитель.
        /// </summary>
        /// <param name="driver">Драйвер.</param>
        public SessionInfoStorageBuilder(IDriver driver) : base(driver)
        {
            // The schema is set up while the builder is constructed, before the repository builds
            // its mapper from it.
            ConfigureDatabase();
        }
        #endregion

        /// <inheritdoc cref="StorageBuilder.CreateSchema"/>
        protected override void CreateSchema()
        {
            CreateSessionTable(Schema);
        }

        #region Создание схемы базы данных
        /// <summary>
        /// Only the columns below are created; no column is created for SiState here.
        /// </summary>
        private void CreateSessionTable(ISchema schema)
        {
            // Таблица активных сессий в системе
            ITable sessionTable = schema.CreateTable(SiSession);

            // Колонки
            IColumn columnId = sessionTable.CreateColumn(SiSessionId);
            columnId.Type = DbType.Guid;
            // The session Id is the primary key, so inserting the same session twice fails at the
            // database.
            sessionTable.CreatePrimaryKey(columnId);

            columnId = sessionTable.CreateColumn(SiUserName);
            columnId.Type = DbType.String;

            columnId = sessionTable.CreateColumn(SiMachineName);
            columnId.Type = DbType.String;

            columnId = sessionTable.CreateColumn(SiModuleName);
            columnId.Type = DbType.String;

            columnId = sessionTable.CreateColumn(SiStartTime);
            // DateTime2 keeps the finer database time used for activity and refresh comparisons.
            columnId.Type = DbType.DateTime2;

            columnId = sessionTable.CreateColumn(SiActiveTime);
            columnId.Type = DbType.DateTime2;

            columnId = sessionTable.CreateColumn(SiLastRefreshTime);
            columnId.Type = DbType.DateTime2;

            columnId = sessionTable.CreateColumn(SiIsExclusive);
            columnId.Type = DbType.Boolean;
        }
        #endregion
    }
}
