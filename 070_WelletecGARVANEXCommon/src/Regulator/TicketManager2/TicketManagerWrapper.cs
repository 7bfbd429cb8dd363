using System;
using System.Collections.Concurrent;
using System.Numerics;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common.Regulator.TicketManager2
{
    /// <summary>
    /// Группа <see cref="TicketManager{T}"/>
    /// </summary>
    internal class TicketManagerWrapper<T, K> where T : IEquatable<T>
    {
        /// <summary>
        /// Обертка для управления билетами.
        /// </summary>
        public ProvidedTicketManager<T, K> TicketManager { get; set; }

        /// <summary>
        /// Стратегия создания объектов, используемая в случаях, когда доступных билетов недостаточно.
        /// </summary>
        public Invader CreateObjStrategy { get; set; }

        /// <summary>
        /// Текущий процент использования билетов.
        /// </summary>
        public double Percent { get; set; }

        /// <summary>
        /// Минимальный процент для определения, когда можно уменьшить количество билетов.
        /// </summary>
        public double MinPercent { get; set; }

        /// <summary>
        /// Максимальный процент для контроля загрузки очереди.
        /// </summary>
        public double MaxPercent { get; set; }

        /// <summary>
        /// Доля билетов, резервируемых под данную группу.
        /// </summary>
        public double Portion { get; set; }

        /// <summary>
        /// Минимальный уровень размера очереди, ниже которого происходит уменьшение.
        /// </summary>
        public int MinimumSize { get; set; }

        /// <summary>
        /// Изначальный минимальный размер билетов.
        /// </summary>
        public int BaseMinimumSize { get; set; }

        /// <summary>
        /// Максимальный уровень размера очереди.
        /// </summary>
        public int MaxSize { get; set; }

        /// <summary>
        /// "Старое" значение билетов.
        /// </summary>
        public int LastQueueSize { get; set; }

        /// <summary>
        /// Наименование группы билетов.
        /// </summary>
        public string GroupName
        {
            get
            {
                return this.TicketManager.GroupName;
            }
            set
            {
                this.TicketManager.GroupName = value;
            }
        }

        /// <summary>
        /// Можно ли удалить группу (например, если билеты группы не заняты).
        /// </summary>
        public bool IsCanRemove
        {
            // A group is removable only while none of its tickets are issued.
            get
            {
                return this.TicketManager.BusyTicketCount == 0;
            }
        }

        /// <summary>
        /// Флаг, указывающий, что группу нужно удалить.
        /// </summary>
        public bool IsRemove { get; set; }

        private int _size;

        /// <summary>
        /// Negative values are ignored. Each accepted value is pushed to the wrapped manager as its
        /// desired ticket count.
        /// </summary>
        public int Size
        {
            get
            {
                return _size;
            }
            set
            {
                if (value < 0)
                    return;
                _size = value;
                this.TicketManager.DesiredTicketCount = _size;
            }
        }

        /// <summary>
        /// Можно ли использовать общие ресурсы группы.
        /// </summary>
        public bool IsCanUseCommonGroup { get; set; }

        public TicketManagerWrapper(ProvidedTicketManagerParametrs<K> parametrs)
        {
            this.TicketManager = new ProvidedTicketManager<T, K>(parametrs);
        }
    }
}
