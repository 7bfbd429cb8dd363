/*
 * Publishes two instruments on a supplied Meter, both tagged by Group and Subgroup: a counter that
 * callers add to with SetCounter, and an observable gauge. When read, the gauge reports the last
 * value stored for each key by SetGaugeValue or InitInstruments. The gauge values live in a
 * dictionary guarded by _lockGauge, and each instrument name is added to the base class list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;

namespace Welletec.GARVANEX.Common.Metrics
{
    /// <summary>
    /// Общий класс метрик для сервисов
    /// </summary>
    public class UniversalMetrics : BaseMetrics
    {

        private readonly Counter<long> _counter;

        private readonly ObservableGauge<double> _gauge;

        /// <summary>
        /// Holds one entry per (group, subgroup) pair; writing an existing pair overwrites its
        /// value.
        /// </summary>
        private Dictionary<(string, string), double> _gaugeCount = new Dictionary<(string, string), double>();

        private object _lockGauge = new object();



        public UniversalMetrics(Meter meter) : base(meter)
        {

             _counter = meter.CreateCounter<long>("universal.counter", "total", "Универсальный счетчик с разделением на группы и подгруппы.");
            _instrumentNames.Add(_counter.Name);

            _gauge = meter.CreateObservableGauge<double>("universal.Instantaneous", GetGaugeValue, "value", "Мгновенное значение с разделением на группы и подгруппы.");
            _instrumentNames.Add(_gauge.Name);

        }

        private IEnumerable<Measurement<double>> GetGaugeValue()
        {
            // The lock is taken on the first enumeration step and held until enumeration finishes
            // or is disposed, so SetGaugeValue waits while the gauge is being collected.
            lock (_lockGauge)
            {
                foreach (var gaugeC in _gaugeCount)
                {
                    yield return new Measurement<double>(gaugeC.Value,
                        new KeyValuePair<string, object>("Group", gaugeC.Key.Item1),
                        new KeyValuePair<string, object>("Subgroup", gaugeC.Key.Item2));
                }
            }

        }

        /// <summary>
        /// Pre-registers a key at 0 so the gauge reports it before any value is set. One tag gives
        /// (tag, ""), two or more use the first two, an empty array gives ("", ""), and null
        /// registers nothing.
        /// </summary>
        public override void InitInstruments(string[] tags = null)
        {
            if (tags != null)
            {
                var key = new ValueTuple<string, string>("", "");
                if (tags.Length == 1)
                { key = new ValueTuple<string, string>(tags[0], ""); }
                else if (tags.Length > 1)
                { key = new ValueTuple<string, string>(tags[0], tags[1]); }

                _gaugeCount[key] = 0;

            }
        }

        /// <summary>
        /// Обновление значения метрики Gauge с группой и подгруппой
        /// </summary>
        public void SetGaugeValue(string Group, string subgroup, long value = 1)
        {
            lock (_lockGauge)
            {
                // Создаем ключ из кортежа
                var key = new ValueTuple<string, string>(Group, subgroup);
                // Stores the value as a double and replaces any earlier one, so the gauge reports
                // only the latest.
                _gaugeCount[key] = value;  // Обновление значения из-вне в метрику
            }
        }



        /// <summary>
        /// Обновление значения Counter (подсчет ...)
        /// </summary>
        public void SetCounter(string Group, string subgroup, long count = 1)
        {
            _counter.Add(count, new KeyValuePair<string, object>("Group", Group), new KeyValuePair<string,object>("Subgroup", subgroup));
        }

    }

}
