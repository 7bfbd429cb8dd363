/*
 * Refers to a wrapper by Id for XML and can also hold the wrapper object itself. Setting Wrapper
 * updates WrapperId, and a null wrapper sets WrapperId to Guid.Empty.
 */
using System;
using System.Xml.Serialization;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Wrapper
{
    [XmlRoot("wrapperItem")]
    internal class WrapperConfigurationItem
    {
        [XmlIgnore]
        private WrapperConfiguration _wrapper;

        public WrapperConfigurationItem()
        {
        }

        public WrapperConfigurationItem(WrapperConfiguration wrapper)
        {
            Wrapper = wrapper;
        }

        public WrapperConfigurationItem(WrapperConfigurationItem cfg)
        {
            if (cfg != null)
            {
                // Only the Id is taken from the source, so the new item has no Wrapper until one
                // is assigned.
                WrapperId = cfg.WrapperId;
            }
        }

        [XmlIgnore]
        public WrapperConfiguration Wrapper
        {
            get { return _wrapper; }
            set
            {
                _wrapper = value;
                WrapperId = value != null ? _wrapper.Id : Guid.Empty;
            }
        }

        [XmlAttribute("wrapperId")]
        public Guid WrapperId { get; set; }
    }
}
