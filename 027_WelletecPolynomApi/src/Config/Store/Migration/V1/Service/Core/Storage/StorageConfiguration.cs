/*
 * Serializable storage description for the V1 migration model: a storage element with id, name,
 * description, databaseType, server and database attributes and a nested schema element.
 */
using System;
using System.Xml.Serialization;

namespace Welletec.Polynom.Api.Config.Store.Migration.V1.Service.Core.Storage
{
    [XmlRoot("storage")]
    internal class StorageConfiguration
    {
        #region Construction

        public StorageConfiguration()
        {
            // Each new instance gets a fresh random Id. Deserialization then overwrites it with
            // the id attribute when one is present.
            Id = Guid.NewGuid();
            DatabaseType = "SQLSERVER";
            Schema = new SchemaConfiguration();
        }
            
        /// <summary>
        /// Chaining to this() means a null cfg still yields a new Id, "SQLSERVER" and an empty
        /// SchemaConfiguration.
        /// </summary>
        public StorageConfiguration(StorageConfiguration cfg) : this()
        {
            if (cfg != null)
            {
                this.Id = cfg.Id; 
                this.Name = cfg.Name;
                this.Description = cfg.Description;
                this.DatabaseType = cfg.DatabaseType;
                this.Server = cfg.Server;
                this.Database = cfg.Database;
                // Replaces the SchemaConfiguration created by this() with the Schema value of the
                // source.
                this.Schema = cfg.Schema;
            }
            else
                DatabaseType = "SQLSERVER";
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Id
        /// </summary>
        [XmlAttribute("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        [XmlAttribute("description")]
        public string Description { get; set; }

        /// <summary>
        /// Настройка информации о схеме
        /// </summary>
        [XmlElement("schema")]
        public SchemaConfiguration Schema { get; set; }

        /// <summary>
        /// Тип провайдера
        /// </summary>
        [XmlAttribute("databaseType")]
        public string DatabaseType { get; set; }

        /// <summary>
        /// Сервер базы данных
        /// </summary>
        [XmlAttribute("server")]
        public string Server { get; set; }

        /// <summary>
        /// Идентификатор базы данных
        /// </summary>
        [XmlAttribute("database")]
        public string Database { get; set; }

        #endregion
    }
}
