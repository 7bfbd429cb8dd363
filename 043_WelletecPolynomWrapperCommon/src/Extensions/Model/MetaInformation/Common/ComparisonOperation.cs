/*
 * Holds one filter or summary operation as an integer value, a display name and an options bit
 * field, plus the list of options later attached to it through AddOption.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// PN-34589
    /// Класс-обёртка для операции над объектом: задание критерия фильтра или задание операции для итогового представления.
    /// </summary>
    public class ComparisonOperation
    {
        private readonly List<ComparisonOption> _options = new List<ComparisonOption>();

        public ComparisonOperation(int value, string name, int fullOptions = 0)
        {
            Value = value;
            Name = name;
            FullOptions = fullOptions;
        }

        /// <summary>
        /// Appends without checking for duplicates, so adding the same option twice lists it twice.
        /// </summary>
        public void AddOption(ComparisonOption option)
        {
            _options.Add(option);
        }

        public int Value { get; private set; }

        public string Name { get; private set; }

        public int FullOptions { get; private set; }

        public IList<ComparisonOption> Options => _options.AsReadOnly();
    }
}
