using System;
using System.Xml.Serialization;

namespace Welletec.Polynom.Api.Config.Store.Migration.V1.Service.Core.Model
{
    /// <summary>
    /// Представляет собой метаинформацию для пакета уровня метода
    /// </summary>
    [XmlRoot("model")]
    internal class ModelConfiguration
    {
        #region Construction

        /// <summary>
        /// Создание объекта
        /// </summary>
        public ModelConfiguration()
        {
                
        }

        /// <summary>
        /// Создание клона
        /// </summary>
        /// <param name="cfg">Оригинальный экземпляр объекта</param>
        public ModelConfiguration(ModelConfiguration cfg)
        {
            // The source is read without a null check, so passing null throws
            // NullReferenceException.
            Id = cfg.Id;
            Name = cfg.Name;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Имя файла
        /// </summary>
        [XmlIgnore]
        public string FileName => $"{Name}.xml";

        /// <summary>
        /// Id
        /// </summary>
        [XmlAttribute("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        #endregion
    }
}
