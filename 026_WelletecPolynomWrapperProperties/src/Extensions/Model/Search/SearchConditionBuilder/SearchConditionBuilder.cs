/*
 * Builds complex search conditions through the registry's search package; they are always
 * transient with IntersectionType true, because both settings are fixed in the constructor. A
 * complex condition is created first. A simple condition is then made for each property source,
 * using the source's contract property source as the search target. Each simple condition is
 * attached by setting its ComplexCondition. Every CreateCondition overload returns null when its
 * argument is null.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.SearchConditionBuilder
{
    public class SearchConditionBuilder
    {
        private readonly IPropertiesModelRegistry _registry;

        public SearchConditionBuilder(IPropertiesModelRegistry registry)
        {
            _registry = registry;
            Intersection = true;
            StorageType = CoreObjectStorageType.Transient;
        }

        public bool Intersection { get; }

        public CoreObjectStorageType StorageType { get; }

        private IComplexCondition InnerCreateCondition()
        {
            var condition = _registry.SearchPackageRegistry.CreateComplexCondition(StorageType);
            condition.IntersectionType = Intersection;

            return condition;
        }

        public IComplexCondition CreateCondition(IConcept concept)
        {
            IComplexCondition condition = null;

            if (concept != null)
            {
                condition = InnerCreateCondition();
                
                // Makes one simple condition per concept property source and skips a null result.
                // The complex condition is still returned, possibly with no members.
                foreach (var conceptPropertySource in concept.ConceptPropertySources)
                {
                    var simpleCondition = CreateSimpleCondition(conceptPropertySource, StorageType);
                    if (simpleCondition != null)
                    {
                        ((ICustomCondition)simpleCondition).ComplexCondition = condition;
                    }
                }
            }

            return condition;
        }

        public IComplexCondition CreateCondition(IPropertyOwner propertyOwner, SearchConditionBuilderOptions options)
        {
            IComplexCondition condition = null;

            // The owner only decides between null and an empty complex condition. Options are not
            // read, so the result has no simple conditions.
            if (propertyOwner != null)
            {
                condition = InnerCreateCondition();
            }
            return condition;
        }

        public IComplexCondition CreateCondition(IPropertyOwner propertyOwner, IConcept concept)
        {
            IComplexCondition condition = null;

            // As in the overload above, concept is not read, and a non-null owner yields only an
            // empty complex condition.
            if (propertyOwner != null)
            {
                condition = InnerCreateCondition();
            }
            return condition;
        }

        public IComplexCondition CreateCondition(IPropertySource propertySource)
        {
            IComplexCondition complexCondition = null;
            if (propertySource != null)
            {
                complexCondition = InnerCreateCondition();
                var simpleCondition = CreateSimpleCondition(propertySource, StorageType);
                if (simpleCondition != null)
                {
                    ((ICustomCondition)simpleCondition).ComplexCondition = complexCondition;
                }
            }

            return complexCondition;
        }

        public ISimpleCondition CreateSimpleCondition(IConceptPropertySource
            conceptPropertySource, CoreObjectStorageType storageType)
        {
           // Delegates with the concept source's inner PropertySource. A null
           // conceptPropertySource throws NullReferenceException at this access.
           return CreateSimpleCondition(conceptPropertySource.PropertySource, storageType);
        }

        public ISimpleCondition CreateSimpleCondition(IPropertySource
            propertySource, CoreObjectStorageType storageType)
        {
            ISimpleCondition simpleCondition = null;
            if (propertySource != null)
            {
                // The search target is the contract property source that the source's owner
                // contract keeps for it. The cast below throws InvalidCastException if that object
                // is not an ISearchConditionTargetQualifier.
                var contractPropertySource = propertySource.OwnerContract.GetContractPropertySource(propertySource);

                simpleCondition = _registry.SearchPackageRegistry.CreateSimpleCondition((ISearchConditionTargetQualifier)contractPropertySource, storageType);
            }

            return simpleCondition;
        }
    }
}
