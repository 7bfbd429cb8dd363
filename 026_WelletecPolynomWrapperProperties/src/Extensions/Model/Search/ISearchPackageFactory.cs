/*
 * Declares the factory that turns a stored data object into its model object, with one Create
 * method for each search type. The registry's ModelObjectsFactory property is typed as this
 * interface.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface ISearchPackageFactory

    public interface ISearchPackageFactory : IModelObjectsFactory
    {
        IPropertySource CreatePropertySource(IPropertySourceData data);
        IComplexCondition CreateComplexCondition(IComplexConditionData data);
        ISimpleCondition CreateSimpleCondition(ISimpleConditionData data);
        IStoredCondition CreateStoredCondition(IStoredConditionData data);
        IComparingConditionDefinition CreateComparingConditionDefinition(IComparingConditionDefinitionData data);
        IComparingConditionDefinitionEnd CreateComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData data);
        /// <summary>
        /// The element variant takes ICompatibilityConditionForPropertyOwnerData rather than a type
        /// named for elements, matching the Data type that ICompatibilityConditionForElement
        /// declares.
        /// </summary>
        ICompatibilityConditionForElement CreateCompatibilityConditionForElement(ICompatibilityConditionForPropertyOwnerData data);
        ICompatibilityConditionForPropValue CreateCompatibilityConditionForPropValue(ICompatibilityConditionForPropValueData data);
        IComparingConditionForPropValue CreateComparingConditionForPropValue(IComparingConditionForPropValueData data);
        IComparingConditionForElement CreateComparingConditionForElement(IComparingConditionForPropertyOwnerData data);
    }
    #endregion
}
