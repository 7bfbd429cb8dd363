namespace Welletec.Reports.Environment
{
    /// <summary>
    /// Описание шаблона отчета
    /// </summary>
    /// <remarks>
    /// Класс после создания не позволяет менять свое состояние
    /// </remarks>
    public class TemplatesLibraryEntry
    {
        /// <summary>
        /// Конструктор описания шаблона отчета
        /// </summary>
        /// <param name="model">Модель представления шаблона отчета</param>
        internal TemplatesLibraryEntry(TemplatesLibraryEntryModel model)
        {
            // Entries are built only from models inside this assembly, since the constructor is
            // internal.
            ArgumentNullException.ThrowIfNull(model);

            Id = model.Id;
            Name = model.Name;
            Standard = model.Standard;
            Form = model.Form;
            Caption = model.Caption;
            Code = model.Code;
            IsApplicable = model.IsApplicable;
            IsOperational = model.IsOperational;
        }

        #region Properties
        /// <summary>
        /// Идентификатор
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Функциональная форма
        /// </summary>
        public string Form { get; }

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// Код
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Признак применимости шаблона
        /// </summary>
        public bool IsApplicable { get; }

        /// <summary>
        /// Признак оперативного отчета
        /// </summary>
        public bool IsOperational { get; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Стандарт
        /// </summary>
        public string Standard { get; }
        #endregion Properties
    }
}
