namespace Welletec.Polynom.Wrapper.Common.Extensions.Statistic
{
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Common.Extensions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;

    /// <summary>
    /// Содержит в себе статистику по объекту
    /// </summary>
    public abstract class CustomStatistic
    {
        /// <summary>
        /// Объект, на котором строится статистика
        /// </summary>
        public object StatisticObject { get; private set; }

        /// <summary>
        /// Параметры построения статистики
        /// </summary>
        public StatisticOptions Options { get; private set; }

        /// <summary>
        /// Элементы статистики
        /// </summary>
        public IReadOnlyList<IStatisticItem> Items => _items;

        /// <summary>
        /// Элементы статистики с ненулевым результатом подсчета
        /// </summary>
        public IList<IStatisticItem> NotEmptyItems => _items.Where(item => item.NotEmpty).ToList().AsReadOnly();

        /// <summary>
        /// Генератор идентификаторов
        /// </summary>
        protected readonly IObjectIdGenerator ObjectIdGenerator;

        /// <summary>
        /// Модельный реестр
        /// </summary>
        protected readonly ICommonModelRegistry CommonModelRegistry;

        /// <summary>
        /// Перечисленные элементы статистики
        /// </summary>
        private List<IStatisticItem> _items = new List<IStatisticItem>();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="statisticObject">Объект, на котором строится статистика</param>
        /// <param name="options">Параметры построения статистики</param>
        /// <param name="objectIdGenerator">Генератор идентификаторов</param>
        /// <param name="commonModelRegistry">Коллекция в которой сохранены ссылки на модельные объекты</param>
        public CustomStatistic(object statisticObject, StatisticOptions options, IObjectIdGenerator objectIdGenerator, ICommonModelRegistry commonModelRegistry)
        {
            // DefineItems runs from the base constructor, so a derived class's own fields and
            // constructor body are not yet set when it runs; only the four members assigned here
            // may be relied on.
            ObjectIdGenerator = objectIdGenerator;
            this.StatisticObject = statisticObject;
            this.Options = options;
            this.CommonModelRegistry = commonModelRegistry;
            // Items are defined once per instance; calling DefineItems again would append
            // duplicates, since AddItem never checks for an existing code.
            this.DefineItems();
        }

        /// <summary>
        /// Перечислить элементы статистики
        /// </summary>
        public abstract void DefineItems();

        /// <summary>
        /// Получить элемент по коду
        /// </summary>
        /// <param name="code">код элемента</param>
        /// <returns>Элемент с заданным кодом</returns>
        protected IStatisticItem this[int code] => _items.FirstOrDefault(item => item.Code == code);

        /// <summary>
        /// Добавить элемент статистики
        /// </summary>
        /// <param name="code">Код элемента статистики</param>
        /// <param name="message">Сообщение для вывода в таблицу в качестве заголовка</param>
        protected void AddItem(int code, string message)
        {
            // Codes are not checked for uniqueness; with a repeated code the indexer returns only
            // the first item added.
            var item = new StatisticItem(this, code, message, this.ObjectIdGenerator);
            _items.Add(item);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Builds a comma-separated list of counts, e.g. three items where only the second was
            // counted with 4 give "?, 4, ?". An empty statistic gives an empty string.
            string s = "";
            for (int i = 0; i < _items.Count; i++)
            {
                s += $"{(i == 0 ? "" : ", ")}{_items[i]}";
            }

            return s;
        }
    }
}
