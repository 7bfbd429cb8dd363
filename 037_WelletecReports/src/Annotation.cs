using System;
using Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Аннотация.
    /// </summary>
    internal class Annotation : PageElement
    {
        private Guid _LinkedElementId;
        private string _Value;

        /// <summary>
        /// Создает объект из даныых модели.
        /// </summary>
        /// <param name="data">Модель данных.</param>
        internal Annotation(DataModels.Annotation data, Page page)
            : base(data, page)
        {
            // Fields are assigned directly rather than through the property setters, so loading
            // raises no change notification.
            _Value = data.Value;
            _LinkedElementId = data.LinkedElementId;
        }

        /// <summary>
        /// Идентификатор связанного элемента страницы.
        /// </summary>
        public Guid LinkedElementId
        {
            get => _LinkedElementId;
            // SetField goes through the base class, so assigning the link is treated as a change
            // like any other property edit.
            set => SetField(ref _LinkedElementId, value);
        }

        /// <summary>
        /// Значение.
        /// </summary>
        public string? Value
        {
            get => _Value;
            set => SetField(ref _Value, value);
        }

        /// <summary>
        /// Создает модель данных.
        /// </summary>
        /// <returns>Модель данных.</returns>
        internal override DataModels.PageElement ToDataModel()
        {
            // The base ToDataModel fills the shared page element fields first; only then are the
            // annotation-specific value and link added.
            var data = new DataModels.Annotation();
            ToDataModel(data);
            data.Value = _Value;
            data.LinkedElementId = _LinkedElementId;
            return data;
        }
    }
}
