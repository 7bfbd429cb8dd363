/*
 * Adapts the properties model's user options to the security extension contract. A registry passed
 * in through Init produces new options, and an existing collection is searched for the properties
 * kind. Init has to run first, because CreateAdditionalUserOptions reads the registry field that
 * Init sets.
 */
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    public class AdditionalUserOptionsCreator : IAdditionalUserOptionsCreator
    {
        private IPropertiesModelRegistry _propertiesModelRegistry;

        public Wrapper.Security.Extensions.Model.IAdditionalUserOptions CreateAdditionalUserOptions()
        {
            return _propertiesModelRegistry.CreatePropertiesAdditionalUserOptions();
        }

        /// <summary>
        /// Picks the properties model's options among a user's additional options.
        /// </summary>
        public Wrapper.Security.Extensions.Model.IAdditionalUserOptions GetAdditionalUserOptions(Wrapper.Common.Extensions.Model.IModelCollection<Wrapper.Security.Extensions.Model.IAdditionalUserOptions> additionalUserOptions)
        {
            // Yields null when no entry is an IPropertiesAdditionalUserOptions, and only the first
            // one when several are.
            return additionalUserOptions.OfType<IPropertiesAdditionalUserOptions>().FirstOrDefault();
        }

        public void Init(IPropertiesModelRegistry registry)
        {
            _propertiesModelRegistry = registry;
        }
    }
}
