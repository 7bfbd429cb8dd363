using System;
using System.Collections.Concurrent;

namespace Welletec.GARVANEX.Common.Regulator
{
    /// <summary>
    /// Группа билетов — сущность, которая выдает свободные и занимает заданные посредством Билетов слоты в связанном Пуле.
    /// Принимает запросы на выделение Билета.
    /// Слоты могут быть выделены в общую группу, либо распределены между именованными группами.
    /// </summary>
    internal class TicketGroup<T> where T : IEquatable<T>
    {
        public ConcurrentDictionary<T, Ticket<T>> BusyTickets { get; }

        /// <summary>
        /// Имя Группы (должны быть уникальны!)
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Отображаемое имя: для общей группы выводится "common", иначе имя группы
        /// </summary>
        public string DisplayName
        {
            get { return Common ? "common" : Name; }
        }

        /// <summary>
        /// Является ли группа общей (без имени).
        /// </summary>
        public bool Common
        {
            // An empty name makes the common group; null is rejected by the constructor, so only
            // an empty string reaches here.
            get { return string.IsNullOrEmpty(Name); }
        }

        /// <summary>
        /// Заданный размер группы в процентах от пула.
        /// </summary>
        public double Percent { get; set; }

        /// <summary>
        /// Рассчитанный процент группы. Расчитывается в зависимости от занятости пула.
        /// </summary>
        public double CalculatedPercent { get; set; }

        /// <summary>
        /// Минимальный размер группы.
        /// </summary>
        public int MinimumSize { get; set; }

        /// <summary>
        /// Размер группы, в которой выделились регулятором свободные билеты, и перечислены занятые.
        /// </summary>
        public int Size { get; set; }

        private int _priority = 0;
        /// <summary>
        /// Если группе не хватает слотов - регулятор отберет слоты у группы(или групп) с самым низким приоритетом. 0 - самый низкий, 5 - самый высокий.
        /// </summary>
        public int Priority
        {
            get { return _priority; }
            set
            {
                // Priority is limited to 0..5; the setter runs from the constructor too, so an
                // out-of-range priority throws there.
                if (value < 0 || value > 5)
                    throw new ArgumentOutOfRangeException(nameof(value), "Значение Priority должно быть от 0 до 5");

                _priority = value;
            }
        }

        /// <summary>
        /// Число занятых билетов в группе
        /// </summary>
        public int BusyCount { get { return BusyTickets.Count; } }

        /// <summary>
        /// Свободные места в группе (Size-BusyCount). Если группа занимает больше чем ей положено - возвращает 0
        /// </summary>
        public int Free { get { return Math.Max(0, Size - BusyCount); } }

        /// <summary>
        /// Есть ли в группе свободные места
        /// </summary>
        public bool HasFree { get { return Free > 0; } }

        /// <summary>
        /// Параметр алгоритма перераспределения слотов
        /// </summary>
        public double Portion { get; set; }

        /// <summary>
        /// Создает экземпляр Группы.
        /// </summary>
        /// <param name="name">Имя группы, пустое имя создает общую группу</param>
        /// <param name="percent">Желаемый процент занимаемого размера пула</param>
        /// <param name="minimumSize">Минимальный размер группы</param>
        /// <param name="priority">Приоритет изъятия слотов у группы, если требуется перераспределение</param>
        public TicketGroup(string name, double percent, int minimumSize, int priority = 0)
        {
            // Percent must lie in 0..100 and minimumSize must not be negative; both checks run
            // before any field is assigned.
            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException(nameof(percent), "Процент должен быть от 0 до 100");
            if (minimumSize < 0)
                throw new ArgumentOutOfRangeException(nameof(minimumSize), "Минимальный размер не может быть отрицательным");

            Name = name ?? throw new ArgumentNullException(nameof(name));
            Percent = percent; // процент от пула, который указан при создании группы
            // CalculatedPercent starts equal to the requested Percent and is recalculated later
            // from pool load.
            CalculatedPercent = percent;
            MinimumSize = minimumSize;
            // A new group starts at its minimum size, so with minimumSize 0 TryBusy refuses every
            // owner until Size is raised.
            Size = minimumSize; // вначале группа создается с мин. размером
            Priority = priority;

            BusyTickets = new ConcurrentDictionary<T, Ticket<T>>();
        }

        public bool ContainsOwner(T owner)
        {
            return BusyTickets.ContainsKey(owner);
        }

        public bool TryBusy(T owner, Ticket<T> ticket)
        {
            // The size check and TryAdd are separate steps, so concurrent callers can both pass
            // the check and push BusyCount past Size.
            if (BusyCount >= Size)
                return false;

            // Fails when the owner already holds a ticket in this group; one owner holds at most
            // one ticket per group.
            return BusyTickets.TryAdd(owner, ticket);
        }

        public bool TryRemove(T owner, out Ticket<T> ticket)
        {
            return BusyTickets.TryRemove(owner, out ticket);
        }

        public override string ToString()
        {
            // Example output for the common group: "Группа 'common': 25% (>=2) 3/5", meaning 3
            // busy of 5 slots.
            return string.Format("Группа '{0}': {1}% (>={2}) {3}/{4}", DisplayName, Percent, MinimumSize, BusyCount, Size);
        }
    }
}
