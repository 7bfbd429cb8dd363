using System;
using System.Xml.Serialization;

namespace Welletec.Polynom.Api.Config.Store.Migration.V1.Service.Core.Model
{
    /// <summary>
    /// Представляет собой метаинформацию для возможности слияния моделей в пакете уровня метода
    /// </summary>
    [XmlRoot("modelItem")]
    internal class ModelConfigurationItem
    {
        #region Construction

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ModelConfigurationItem()
        {
            
        }
        
        /// <summary>
        /// Создание объекта
        /// </summary>
        /// <param name="model">Модель</param>
        public ModelConfigurationItem(ModelConfiguration model)
        {
            // Goes through the Model setter, so ModelId is filled from the model at once.
            Model = model;
        }

        /// <summary>
        /// Создание объекта
        /// </summary>
        /// <param name="cfg">Оригинальный экземпляр объекта</param>
        public ModelConfigurationItem(ModelConfigurationItem cfg)
        {
            // A null source leaves ModelId at Guid.Empty and Model unset. Even a non-null source
            // copies only ModelId, never the Model reference.
            if (cfg != null)
            {
                ModelId = cfg.ModelId;
            }
        }

        #endregion

        #region Public properties
            
        /// <summary>
        /// Модель
        /// </summary>
        [XmlIgnore]
        public ModelConfiguration Model
        {
            get => _model;
            set
            {
                _model = value;
                // Only ModelId is serialized, so it is kept in step with the model here. Setting
                // null stores Guid.Empty.
                ModelId = (value != null) ? _model.Id : Guid.Empty;
            }
        }

        /// <summary>
        /// Id модели
        /// </summary>
        [XmlAttribute("modelId")]
        public Guid ModelId { get; set; }

        /// <summary>
        /// Model is not written to XML. After a read only ModelId is filled, and Model stays null
        /// until assigned.
        /// </summary>
        [XmlIgnore]
        private ModelConfiguration _model;

        #endregion
    }
}
