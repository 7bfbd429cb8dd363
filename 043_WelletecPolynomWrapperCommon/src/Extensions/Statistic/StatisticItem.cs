/*
 * Represents one statistic entry as a transient core object with a generated id, an integer code,
 * a header message and a list of collected objects. AddRange keeps Count in step with that list,
 * and any assignment to Count marks the item Used. Until then Message returns the "no information"
 * resource string and ToString returns "?". NotEmpty needs both Used and a positive count, and
 * CustomStatistic filters NotEmptyItems by it.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Statistic
{
    using System.Collections.Generic;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Common.Extensions;

    /// <summary>
    /// Записанные значения для элемента статистики
    /// </summary>
    public class StatisticItem : IStatisticItem
    {
        private string _message;
        private int _count;

        /// <inheritdoc />
        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;
        
        /// <inheritdoc />
        public int ObjectId { get; }

        /// <inheritdoc />
        public short TypeId { get; }

        /// <inheritdoc />
        public int Code { get; }

        /// <inheritdoc />
        public int Count
        {
            get => this._count;
            set
            {
                // Any assignment, even of zero, sets Used, and nothing here ever resets it to
                // false.
                this._count = value;
                Used = true;
            }
        }

        /// <inheritdoc />
        public string Message
        {
            // Until Count is first assigned, the stored header stays hidden behind the resource
            // string.
            get => Used ? this._message : StringResources.NoInformationAvailable;
            set => this._message = value;
        }

        /// <inheritdoc />
        public CustomStatistic Statistic { get; internal set; }

        /// <inheritdoc />
        public bool Used { get; private set; }

        /// <inheritdoc />
        public IList<object> Objects => _objects.AsReadOnly();

        /// <inheritdoc />
        public bool WriteAccess => true;

        /// <inheritdoc />
        public bool NotEmpty => Used && _count > 0;

        /// <inheritdoc />
        public void AddRange(IEnumerable<object> range)
        {
            _objects.AddRange(range);
            // Count is resynced to the running total. For example, ranges of 3 and then 2 objects
            // give 5, and an empty first range still marks the item Used with Count 0.
            this.Count = this._objects.Count;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            if (!this.Used)
            {
                return "?";
            }

            return this.Count.ToString();
        }

        private readonly List<object> _objects = new List<object>();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="statistic">Статистика, в которой храниться элемент</param>
        /// <param name="code">Код элемента</param>
        /// <param name="message">Сообщение для вывода в таблицу в качестве заголовка</param>
        /// <param name="objectIdGenerator">Генератор идентификаторов</param>
        public StatisticItem(CustomStatistic statistic, int code, string message, IObjectIdGenerator objectIdGenerator)
        {
            // TypeId and ObjectId both come from the one id the generator returns for this type
            // name.
            var simpleId = objectIdGenerator.GenerateObjectId(nameof(StatisticItem));
            TypeId = simpleId.TypeId;
            ObjectId = simpleId.Id;
            Used = false;
            this.Statistic = statistic;
            this.Code = code;
            // Used is false at this point, so reading Message right after construction still
            // yields the resource string.
            this.Message = message;
        }
    }
}
