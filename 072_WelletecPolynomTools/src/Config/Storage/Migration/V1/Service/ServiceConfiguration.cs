/*
 * Root of the version 1 service configuration XML. It stores the service address, port, name and
 * SPN as attributes, plus a serviceUser element and lists of models, wrappers and object spaces.
 * After deserialization the wrappers hold only model Ids, so Prepare must run to link each wrapper
 * to its model and to push each space's name into its storage. The copy constructor rebuilds every
 * list through the element copy constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Welletec.Polynom.Common;
using Welletec.Polynom.Tools.User;

using Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core;
using Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Model;
using Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Wrapper;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service
{
    [XmlRoot("serviceConfiguration")]
    internal class ServiceConfiguration
    {
        public ServiceConfiguration()
        {
            // A new configuration gets a fresh Id, empty lists, a new service user account, the
            // loopback address, port 49001 and the default service display name. Spn stays null,
            // so no spn attribute is written.
            Id = Guid.NewGuid();

            Models = new List<ModelConfiguration>();
            Wrappers = new List<WrapperConfiguration>();
            CoreConfigurations = new List<ObjectSpaceConfiguration>();

            this.ServiceUserAccount = new ServiceUserAccount();

            Address = "127.0.0.1";
            Port = "49001";
            Name = Common.Environment.DefaultServiceDisplayName;
        }

        public ServiceConfiguration(UserAccount userAccount) : this()
        {
            Models = new List<ModelConfiguration>();
            Wrappers = new List<WrapperConfiguration>();
            CoreConfigurations = new List<ObjectSpaceConfiguration>();
        }

        /// <summary>
        /// This constructor does not chain to this(), so each source list must be non-null. Copied
        /// wrappers keep their Model references from the source; calling Prepare on the copy links
        /// them to the copied models instead.
        /// </summary>
        public ServiceConfiguration(ServiceConfiguration cfg, UserAccount userAccount)
        {
            Id = cfg.Id;
            Address = cfg.Address;
            Port = cfg.Port;
            Name = cfg.Name;
            Spn = cfg.Spn;

            Models = new List<ModelConfiguration>();
            foreach (var model in cfg.Models)
            {
                Models.Add(new ModelConfiguration(model));
            }

            Wrappers = new List<WrapperConfiguration>();
            foreach (var wrapper in cfg.Wrappers)
            {
                Wrappers.Add(new WrapperConfiguration(wrapper));
            }

            CoreConfigurations = new List<ObjectSpaceConfiguration>();
            foreach (var container in cfg.CoreConfigurations)
            {
                CoreConfigurations.Add(new ObjectSpaceConfiguration(container));
            }

            this.ServiceUserAccount = new ServiceUserAccount(cfg.ServiceUserAccount);
        }

        [XmlElement("serviceUser")]
        public ServiceUserAccount ServiceUserAccount { get; set; }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("address")]
        public string Address { get; set; }

        [XmlAttribute("port")]
        public string Port { get; set; }

        [XmlAttribute("spn")]
        public string Spn { get; set; }

        [XmlArray("models")]
        [XmlArrayItem("model")]
        public List<ModelConfiguration> Models { get; set; }

        [XmlArray("wrappers")]
        [XmlArrayItem("wrapper")]
        public List<WrapperConfiguration> Wrappers { get; set; }

        [XmlArray("spaces")]
        [XmlArrayItem("space")]
        public List<ObjectSpaceConfiguration> CoreConfigurations { get; set; }

        public void Prepare()
        {
            foreach (var wrapper in Wrappers)
            {
                // Finds the first model whose Id equals the wrapper's ModelId, so with duplicate
                // model Ids the first in list order wins. When nothing matches, Model becomes null
                // and the setter resets ModelId to Guid.Empty, losing the Id read from XML.
                wrapper.Model = Models.FirstOrDefault(item => item.Id == wrapper.ModelId);
            }

            foreach (var container in CoreConfigurations)
            {
                container.Prepare();
            }
        }
    }
}
