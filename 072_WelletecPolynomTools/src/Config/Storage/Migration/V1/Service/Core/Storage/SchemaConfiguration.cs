/*
 * Schema description in the version 1 storage format, with Id, name and description attributes.
 * Its model list is marked XmlIgnore, so it is never read from or written to XML. After
 * deserialization it stays the empty list made by the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Model;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Storage
{
    [XmlRoot("schema")]
    internal class SchemaConfiguration
    {
        /// <summary>
        /// Конструктор без параметров.
        /// </summary>
        public SchemaConfiguration()
        {
            Id = Guid.NewGuid();
            Name = "polynom";

            Models = new List<ModelConfiguration>();
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="cfg"></param>
        public SchemaConfiguration(SchemaConfiguration cfg)
        {
            if (cfg != null)
            {
                Id = cfg.Id;
                Name = cfg.Name;
                Description = cfg.Description;

                Models = new List<ModelConfiguration>();
                // Each model goes through ModelConfiguration's copy constructor, so cfg.Models and
                // each of its elements must be non-null.
                foreach (var model in cfg.Models)
                {
                    Models.Add(new ModelConfiguration(model));
                }
            }
        }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlIgnore]
        public List<ModelConfiguration> Models { get; set; }
    }
}
