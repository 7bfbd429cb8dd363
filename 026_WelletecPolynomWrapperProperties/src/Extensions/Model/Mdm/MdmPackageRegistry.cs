/*
 * Model registry for the MDM package that keeps the typed factory, so it can hand out MDM
 * managers.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm
{
    public class MdmPackageRegistry : ModelRegistry, IMdmPackageRegistry
    {
        public MdmPackageRegistry(IMdmPackageFactory factory, ICoreObjectManager objectManager) : base(factory,
            objectManager)
        {
            ModelObjectsFactory = factory;
        }

        /// <summary>
        /// Calls the factory's CreateMdmManager on every read of this property.
        /// </summary>
        public IMdmManager MdmManager => ModelObjectsFactory.CreateMdmManager();

        public IMdmPackageFactory ModelObjectsFactory { get; }
    }
}
