/*
 * Refers to a model by Id in XML and can also hold an in-memory link to the model object.
 */
using System;
using System.Xml.Serialization;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Model
{
    [XmlRoot("modelItem")]
    internal class ModelConfigurationItem
    {
        [XmlIgnore]
        private ModelConfiguration _model;

        public ModelConfigurationItem()
        {
        }

        public ModelConfigurationItem(ModelConfiguration model)
        {
            Model = model;
        }

        public ModelConfigurationItem(ModelConfigurationItem cfg)
        {
            if (cfg != null)
            {
                // Only the Id is taken from the source, so the new item has no Model link.
                ModelId = cfg.ModelId;
            }
        }

        [XmlIgnore]
        public ModelConfiguration Model
        {
            get { return _model; }
            set
            {
                _model = value;
                // Keeps ModelId in step with the linked model, and a null model resets it to
                // Guid.Empty. Only ModelId is written to XML, so after reading, Model stays null
                // until assigned.
                ModelId = value != null ? _model.Id : Guid.Empty;
            }
        }

        [XmlAttribute("modelId")]
        public Guid ModelId { get; set; }
    }
}
