using Welletec.Reports.DataModels;
using System;
using System.Text.Json.Serialization;

namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// Base class of the older element types. Its nested objects are created up front, so they are
    /// never null after construction.
    /// </summary>
    internal abstract class GraphicElement
    {
        protected GraphicElement()
        {
            Name = string.Empty;
            BeginPoint = new Point();
            DataSource = new ElementDataSource();
            // This flag is stored on its own and is not derived from BuilderData.IsEmpty.
            HasBuilderData = false;
            BuilderData = new ElementBuilderData();
            this.AnnotationParams = new AnnotationParams();
        }

        /// <summary>
        /// Тип графического элемента
        /// </summary>
        public GraphicElementType Type { get; set; } = default!;

        /// <summary>
        /// Идентификатор графического элемента
        /// </summary>
        public Guid Id { get; set; } = default!;

        /// <summary>
        /// Имя графического элемента
        /// </summary>
        public string Name { get; set; } = default!;

        /// <summary>
        /// Начальная точка графического элемента
        /// </summary>
        public Point BeginPoint { get; set; } = default!;

        /// <summary>
        /// Признак того, что элемент не выравнивается по области (ссылка на объект)
        /// </summary>
        public bool IsFixed { get; set; } = default!;

        /// <summary>
        /// Толщина линии
        /// </summary>
        public double Thickness { get; set; } = default!;

        /// <summary>
        /// Z-индекс
        /// Элементы с большим Z-индексом накладываются поверх остальных
        /// Поле из нормативного РЭ
        /// Произвольное целочисленное значение
        /// Для элементов нетабличной части графического документа является DRAWING.ZORDER
        /// Для элементов табличной части графического документа является OBJ_GD.GROUP
        /// </summary>
        public long ZOrder { get; set; } = default!;

        /// <summary>
        /// Источники данных
        /// </summary>
        public ElementDataSource DataSource { get; }

        /// <summary>
        /// Признак того, что есть данные для построения
        /// </summary>
        public bool HasBuilderData { get; set; } = default!;

        /// <summary>
        /// Данные для построения (исходные коды)
        /// </summary>
        public ElementBuilderData BuilderData { get; }

        /// <summary>
        /// Параметры аннотации
        /// </summary>
        public AnnotationParams AnnotationParams { get; }
    }
}
