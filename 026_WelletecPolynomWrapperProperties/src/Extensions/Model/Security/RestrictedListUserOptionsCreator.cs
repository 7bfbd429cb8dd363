/*
 * Supplies restricted-list user options through the IAdditionalUserOptionsCreator contract:
 * creation is delegated to the properties registry, and lookup picks the restricted-list entry out
 * of a collection of mixed option sets. Init must run before CreateAdditionalUserOptions, because
 * the registry field is null until then.
 */
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    public class RestrictedListUserOptionsCreator : IAdditionalUserOptionsCreator
    {
        #region Fields

        private IPropertiesModelRegistry _propertiesModelRegistry;

        #endregion

        #region Implementation of IAdditionalUserOptionsCreator

        public IAdditionalUserOptions CreateAdditionalUserOptions()
        {
            return _propertiesModelRegistry.CreateRestrictedListUserOptions();
        }

        public IAdditionalUserOptions GetAdditionalUserOptions(IModelCollection<IAdditionalUserOptions> additionalUserOptions)
        {
            // First throws InvalidOperationException when the collection holds no
            // IRestrictedListUserOptions; with several, the earliest in enumeration order is
            // returned.
            return additionalUserOptions.OfType<IRestrictedListUserOptions>().First();
        }

        #endregion

        #region Implementation of IRegistrable<in IPropertiesModelRegistry>

        public void Init(IPropertiesModelRegistry registry)
        {
            _propertiesModelRegistry = registry;
        }

        #endregion
    }
}
