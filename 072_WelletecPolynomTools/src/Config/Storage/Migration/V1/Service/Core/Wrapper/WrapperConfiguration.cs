/*
 * Wrapper description in the version 1 format that names a .dll file and points to a model. Only
 * ModelId is stored in XML. The Model object is set by ServiceConfiguration.Prepare or by direct
 * assignment, and its setter keeps ModelId equal to the model's Id.
 */
using System;
using System.Xml.Serialization;

using Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Model;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Wrapper
{
    [XmlRoot("wrapper")]
    internal class WrapperConfiguration
    {
        private ModelConfiguration _model;

        public WrapperConfiguration()
        {
            Id = Guid.NewGuid();
        }

        public WrapperConfiguration(WrapperConfiguration cfg) : this()
        {
            Id = cfg.Id;
            Name = cfg.Name;
            Model = cfg.Model;
        }

        /// <summary>
        /// Имя файла обертки.
        /// </summary>
        [XmlIgnore]
        public string FileName
        {
            // A null Name gives just ".dll".
            get { return Name + ".dll"; }
        }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlIgnore]
        public ModelConfiguration Model
        {
            get { return _model; }
            set
            {
                _model = value;
                // Assigning null sets ModelId to Guid.Empty, which drops any Id read from XML.
                ModelId = value != null ? _model.Id : Guid.Empty;
            }
        }

        [XmlAttribute("modelId")]
        public Guid ModelId { get; set; }
    }
}
