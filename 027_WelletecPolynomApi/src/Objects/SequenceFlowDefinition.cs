using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Описатель перехода
    /// </summary>
    internal class SequenceFlowDefinition : BusinessProcessItemDefinition, ISequenceFlowDefinition
    {
        #region Конструкторы
        /// <summary>
        /// Constructor arguments pass straight to BusinessProcessItemDefinition; both attributes
        /// below are loaded later on request.
        /// </summary>
        public SequenceFlowDefinition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        { }
        #endregion Конструкторы
        #region Свойства
        /// <summary>
        /// Значения запрошенных атрибутов.
        /// Если не запрошено, возращает null для вещественных и ссылочных типов и 0 для числовых.
        /// </summary>
        /// <param name="index">Индекс атрибута</param>
        protected override bool SetValue(byte index, object value)
        {
            // Attributes of the base definition are handled first, so indexes it claims never
            // reach the checks below.
            if (base.SetValue(index, value))
                return true;
            if (Meta.SequenceFlowDefinition.CommandName.Match(index))
            {
                _commandName = (string)value;
                return true;
            }
            if (Meta.SequenceFlowDefinition.CommandIconCode.Match(index))
            {
                // Unboxing to int throws if the server sends any other numeric type for this
                // index.
                _commandIconCode = (int)value;
                return true;
            }
            // There is no GetValue override because both attributes are read-only and never sent
            // back.
            return false;
        }
        #endregion Свойства
        #region Текущие значения запрошенных атрибутов
        /// <summary>
        /// Имя команды в главном меню для запуска задачи по данному переходу
        /// </summary>
        private string _commandName;
        /// <summary>
        /// Код иконки из системной библиотеки для отображения в системе
        /// </summary>
        private int _commandIconCode;
        #endregion Текущие значения запрошенных атрибутов
        #region Запрос значений атрибутов
        /// <summary>
        /// Имя команды в главном меню для запуска задачи по данному переходу
        /// </summary>
        public string CommandName
        {
            get
            {
                // The name is fetched on first access and cached in the field; it stays null until
                // a value arrives.
                return RequestData(Meta.SequenceFlowDefinition.CommandName, ref _commandName);
            }
        }
        /// <summary>
        /// Код иконки из системной библиотеки для отображения в системе
        /// </summary>
        public int CommandIconCode
        {
            get
            {
                // Until a value arrives the cached code is 0, the default for int.
                return RequestData(Meta.SequenceFlowDefinition.CommandIconCode, ref _commandIconCode);
            }
        }
        #endregion Запрос значений атрибутов
    }
}
