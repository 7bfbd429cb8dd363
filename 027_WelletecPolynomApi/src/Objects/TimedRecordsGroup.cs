using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Группа записей, имеющая даты открытия и закрытия
    /// </summary>
    internal abstract class TimedRecordsGroup : RecordsGroup, ITimedRecordsGroup
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        protected TimedRecordsGroup(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #region Реализация ITimedRecordsGroup

        /// <summary>
        /// Дата и время открытия операции
        /// </summary>
        public DateTime OpeningDateTime => RequestData(Meta.TimedRecordsGroup.OpeningDateTime, ref _openingDateTime);

        /// <summary>
        /// Дата и время закрытия операции
        /// </summary>
        public DateTime ClosingDateTime => RequestData(Meta.TimedRecordsGroup.ClosingDateTime, ref _closingDateTime);

        /// <summary>
        /// Добавление в группу записей подгруппы транзакций непосредственно в рамках транзакционной операции без возможности переопределения времени открытия и закрытия
        /// </summary>
        /// <param name="openingDateTime">Время открытия</param>
        /// <param name="closingDateTime">Время закрытия</param>
        /// <param name="result">Результат выполнения подгруппы транзакций</param>
        /// <returns>Подгруппа транзакций</returns>
        public ITransactionRecordsGroup AddTransactionRecordsGroupDirectly(DateTime openingDateTime, DateTime closingDateTime,
            TransactionRecordsGroupResult result)
        {
            // The Byte cast limits TransactionRecordsGroupResult to 0 to 255. The times are passed
            // as given and are not checked for order here.
            return ProxyClient.Execute<ITransactionRecordsGroup, ITimedRecordsGroup>(this, Meta.TimedRecordsGroup.AddTransactionRecordsGroupDirectlyByOpeningDateTimeAndClosingDateTimeAndResult,
                openingDateTime, closingDateTime, (Byte)result);
        }

        /// <summary>
        /// Создает запись события непосредственно в рамках транзакционной операции с возможностью переопределения даты и времени события
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <param name="dateTime">Дата и время события</param>
        /// <param name="loggedObject">Объект, вызвавший событие</param>
        /// <param name="type">Тип записи</param>
        /// <param name="reference">Ссылка открытия (в случае закрытия)</param>
        /// <returns>Запись события</returns>
        public IEventRecord AddEventRecordDirectly(String message, DateTime dateTime, IApiObject loggedObject,
            EventRecordType type, IReference reference)
        {
            // The event type is narrowed to a Byte, in the same way as result above. reference is
            // meant for a closing record and refers to the opening one.
            return ProxyClient.Execute<IEventRecord, ITimedRecordsGroup>(this, Meta.TimedRecordsGroup.AddEventRecordDirectlyByMessageAndDateTimeAndLoggedObjectAndTypeAndReference,
                message, dateTime, loggedObject, (Byte)type, reference);
        }

        #endregion

        #region Свойства и методы  

        /// <summary>
        /// Установить
        /// </summary>
        protected override bool SetValue(Byte index, object value)
        {
            // This is an abstract base, so derived groups call it after their own handling, and
            // the chain runs from RecordsGroup down to the most derived class.
            if (base.SetValue(index, value))
            {
                // вызываем метод базового класса
                return true;
            }

            // The cached opening and closing times are set only through this path, and otherwise
            // default to DateTime.MinValue until RequestData loads them.
            if (Meta.TimedRecordsGroup.OpeningDateTime.Match(index))
            {
                _openingDateTime = (DateTime)value;
                return true;
            }
            if (Meta.TimedRecordsGroup.ClosingDateTime.Match(index))
            {
                _closingDateTime = (DateTime)value;
                return true;
            }
            return false;
        }

        #endregion
        #region Поля
        
        private DateTime _openingDateTime;
        private DateTime _closingDateTime;
        
        #endregion
    }
}
