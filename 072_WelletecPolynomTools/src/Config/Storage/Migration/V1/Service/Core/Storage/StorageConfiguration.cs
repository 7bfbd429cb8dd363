/*
 * Storage description in the version 1 format, with Id, name, description, database type, server
 * and database as attributes and a nested schema element. A new instance gets a fresh Guid, the
 * SQLSERVER database type and a new default schema.
 */
using System;
using System.Xml.Serialization;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Storage
{
    [XmlRoot("storage")]
    internal class StorageConfiguration
    {
        /// <summary>
        /// Конструктор без параметров.
        /// </summary>
        public StorageConfiguration()
        {
            Id = Guid.NewGuid();
            DatabaseType = "SQLSERVER";
            Schema = new SchemaConfiguration();
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="cfg"></param>
        public StorageConfiguration(StorageConfiguration cfg) : this()
        {
            // The constructor chains to this(), so a null source yields an ordinary new storage
            // with its own fresh Id and default schema, not an empty object.
            if (cfg != null)
            {
                Id = cfg.Id;
                Name = cfg.Name;
                Description = cfg.Description;
                DatabaseType = cfg.DatabaseType;
                Server = cfg.Server;
                Database = cfg.Database;

                Schema = cfg.Schema;
            }
            else
                DatabaseType = "SQLSERVER";
        }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlElement("schema")]
        public SchemaConfiguration Schema { get; set; }

        [XmlAttribute("databaseType")]
        public string DatabaseType { get; set; }

        [XmlAttribute("server")]
        public string Server { get; set; }

        [XmlAttribute("database")]
        public string Database { get; set; }
    }
}
