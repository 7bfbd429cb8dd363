using Welletec.Polynom.Wrapper.Security.Extensions.Model;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    /// <summary>
    /// Lets the security part create additional user options without referencing the properties
    /// model directly.
    /// </summary>
    public class AdditionalUserOptionsCreator : IAdditionalUserOptionsCreator
    {
        private IPropertiesModelRegistry _propertiesModelRegistry;

        /// <summary>
        /// Init must be called first, or the registry field is null and this call throws.
        /// </summary>
        public Wrapper.Security.Extensions.Model.IAdditionalUserOptions AdditionalUserOptionsCreate()
        {
            return _propertiesModelRegistry.CreatePropertiesAdditionalUserOptions();
        }

        public void Init(IPropertiesModelRegistry registry)
        {
            _propertiesModelRegistry = registry;
        }
    }
}
