using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Sorts SQL Server error numbers into the system's exception categories. A number can fall in
    /// more than one set, for example 18456 and 233.
    /// </summary>
    public class SqlServerExceptionHandler : ExceptionHandler<int>
    {
        #region Construction

        public SqlServerExceptionHandler()
        {
            FillDataOverflowErrorCodes();
            FillDatabaseConnectionErrorCodes();
            FillAccessDeniedErrorCodes();
            FillUniquenessWriteErrorCodes();
            FillDeadlockErrorCodes();
            FillInvalidStorageErrorCodes();
            FillIncorrectLoginOrPasswordCodes();

            // Error 3960 is a snapshot isolation update conflict and is reported as a database
            // conflict.
            AddDatabaseConflictErrorCodes(3960);
            // 845 is also in the driver retry set, so it is retried first and only reported as a
            // timeout once retries run out.
            AddTimeoutErrorCodes(845);
        }

        #endregion

        #region Errors filling

        /// <summary>
        /// Заполняет перечень кодов ошибок размытого подключения пользователя к БД.
        /// </summary>
        private void FillAccessDeniedErrorCodes()
        {
            HashSet<int> accessDeniedErrorCodes = new HashSet<int>
            {
                229, // Отказано в разрешении
                18456 // Ошибка входа в систему
,
                1088 //В доступе к объекту отказано
            };

            SetAccessDeniedErrorCodes(accessDeniedErrorCodes);
        }

        /// <summary>
        /// Заполняет перечень кодов ошибок нарушения уникальности при записи.
        /// </summary>
        private void FillUniquenessWriteErrorCodes()
        {
            HashSet<int> uniquenessWriteErrorCodes = new HashSet<int>
            {
                2601, // Невозможно вставить повторяющуюся строку
                2627 // Нарушение ограничения PRIMARY KEY
            };

            SetUniquenessWriteErrorCodes(uniquenessWriteErrorCodes);
        }

        /// <summary>
        /// Заполняет перечень кодов ошибок взаимоблокировки.
        /// </summary>
        private void FillDeadlockErrorCodes()
        {
            HashSet<int> deadlockErrorCodes = new HashSet<int>
            {
                // Была выбрана жертва взаимоблокировки
                1205
            };

            SetDeadlockErrorCodes(deadlockErrorCodes);
        }

        /// <summary>
        /// Заполняет перечень кодов ошибок переполнения размера буфера.
        /// </summary>
        private void FillDataOverflowErrorCodes()
        {
            HashSet<int> dataOverflowErrorCodes = new HashSet<int>
            {
                // Размер буфера данных для строковых данных работ мал
                8023,
                // Строковые или двоичные данные будут усечены
                8152,
                2628,
                // Арифметическое переполнение при преобразовании
                8115
            };

            SetDataOverflowErrorCodes(dataOverflowErrorCodes);
        }

        private void FillInvalidStorageErrorCodes()
        {
            HashSet<int> invalidStorageErrorCodes = new HashSet<int>
            {
                // Недопустимая длина строки
                206,
                // Идентификатор #&Идентификатор# распознается как имя столбца или переменной, но он не является ни допустимым именем столбца, ни переменной
                207,
                // Возникла ошибка, не позволившая создать таблицу или представление из-за нарушения правил либо других условий, связанных с разрешениями
                208                
            };

            SetInvalidStorageErrorCodes(invalidStorageErrorCodes);
        }

        private void FillDatabaseConnectionErrorCodes()
        {
            HashSet<int> databaseConnectionErrorCodes = new HashSet<int>
            {
                -1,
                -2,
                /// -2 Тайм-аут при выполнении команды истек
                2,
                26,
                /// 26 Ошибка при локализации указанного сервера/экземпляра (при подключении через TCP/IP)
                28,
                /// 28 Компонент Server Sort Buffer не настроен перед запуском. Невозможно войти в систему, пока SQL Server находится в режиме оболочки
                40,
                /// 40 Не удается открыть подключение к SQL Server (при подключении через TCP/IP)
                53,
                /// 53 Не удалось найти указанный сервер
                109,
                /// 109 Произошла предельная ошибка транспортного уровня при отправке данных
                121,
                /// 121 Время семафора истекло, т. е. сервер не отвечает
                233,
                /// 233 Не удалось получить данные для инициализации канала связи
                258,
                /// 258 Время ожидания установки подключения истекло
                823,
                /// 823 SQL Server Сообщение об ошибке ввода-вывода
                945,
                /// 945 Невозможно открыть базу данных, так как она находится в автономном режиме
                955,
                /// 955 База данных больше недоступна
                3417,
                /// 3417 SQL Server Сообщение об ошибке ввода-вывода
                4060,
                /// 4060 Невозможно открыть базу данных, запрошенную при входе
                5172,
                /// 5172 Указанный путь не является допустимым расположением файла
                8946,
                /// 8946 Идентификатор #&Идентификатор# = #&Идентификатор#, страница #&Идентификатор# Состояние повреждения страницы = #&Идентификатор#
                10054,
                /// 10054 Произошла ошибка на транспортном уровне при получении результатов
                17142,
                /// 17142 Служба SQL Server запущена в автономном режиме, вход невозможен
                40197,
                /// 40197 Служба в настоящее время недоступна
                40501,
                /// 40501 База данных в настоящее время недоступна
                40613,
                /// 40613 База данных #&Идентификатор#, которой не удается открыть подключение, в настоящее время недоступна
                49918,
                /// 49918 Не удается обработать запрос, так как существует слишком много операций с состоянием Create, Update или Delete. 
                /// Повторите попытку запроса позже.
                49919,
                /// 49919 Не удается обработать запрос, так как существует слишком много операций с состоянием Create, Update или Delete для назначения #&Идентификатор#. 
                /// Повторите попытку запроса позже.
                49920,
                /// 49920 Не удается обработать запрос, так как существует слишком много операций с состоянием Create, Update или Delete. 
                /// Повторите попытку запроса позже.
                11001
                /// 11001 - TransactionStateException - Неправильный формат текущей транзакции
            };

            SetDatabaseConnectionErrorCodes(databaseConnectionErrorCodes);
        }

        private void FillIncorrectLoginOrPasswordCodes()
        {
            // 233 is also listed as a connection error; which category wins depends on the base
            // class check order.
            HashSet<int> incorectLoginOrPassword = new HashSet<int>
            {
                18456,
                233
            };
            SetIncorrectLoginOrPassword(incorectLoginOrPassword);
        }

        #endregion

        #region Writting handling

        /// <summary>
        /// Возвращает исключение на нарушение уникальности при записи на основании общего класса исключения.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        /// <returns>Исключение на нарушение уникальности при записи.</returns>
        protected override Exception ThrowUniquenessWriteException(Exception ex)
        {
            // A SqlException keeps its server details through the SQL Server-specific type; any
            // other exception gets the generic one.
            SqlException sqlEx = ex as SqlException;
            if (sqlEx != null)
            {
                return new SqlServerUniquenessWriteException(sqlEx);
            }

            return new Exceptions.UniquenessWriteException(ex);
        }

        #endregion

        #region Exeption properties handling

        /// <summary>
        /// Возвращает специфичный для sql-сервера код ошибки. Если по коду специфичности невозможно определить (исключение не специфичное для sql-сервера), то результатом будет значение по умолчании для типа кода ошибки.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        /// <returns>Код ошибки.</returns>
        public override int GetErrorCode(Exception ex)
        {
            SqlException sqlEx = ex as SqlException;
            if (sqlEx != null)
            {
                return sqlEx.Number;
            }

            // 0 means the code could not be determined, and 0 also appears in the driver retry
            // set.
            return 0;
        }

        protected override bool IsDatabaseException(Exception ex)
        {
            return ex is SqlException;
        }

        protected override string GetErrorMessage(Exception ex)
        {
            return !(ex is SqlException) ? base.GetErrorMessage(ex) : ex.Message;
        }

        protected override Exception GetInnerException(Exception ex)
        {
            // A SqlException is its own inner exception, so its number and message are not lost.
            return !(ex is SqlException) ? base.GetInnerException(ex) : ex;
        }

        #endregion
    }
}
