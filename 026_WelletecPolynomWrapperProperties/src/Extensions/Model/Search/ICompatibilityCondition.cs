/*
 * Declares compatibility conditions tied to a link definition end, each holding a collection of
 * comparing conditions. The general contract is narrowed into an element variant and a
 * property-value variant, and each variant re-declares its members with more specific types.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface ICompatibilityCondition

    public interface ICompatibilityCondition : ICustomCondition, IInNeedToCompleteCreate
    {
        ICompatibilityConditionData Data { get; }
        ILinkDefinitionEnd LinkDefinitionEnd { get; }
        IModelCollection<IComparingCondition> ComparingConditions { get; }

        void EnsureAbsentComparingConditions();
    }

    #endregion

    #region Interface ICompatibilityConditionForElement

    public interface ICompatibilityConditionForElement : ICompatibilityCondition
    {
        /// <summary>
        /// Hides the base Data with a more specific data type, so a call made through an
        /// ICompatibilityCondition reference still reaches the base declaration.
        /// </summary>
        new ICompatibilityConditionForPropertyOwnerData Data { get; }

        /// <summary>
        /// Элемент сравнения
        /// </summary>
        IElement Element { get; set; }
    }

    #endregion

    #region Interface ICompatibilityConditionForPropValue

    public interface ICompatibilityConditionForPropValue : ICompatibilityCondition
    {
        new ICompatibilityConditionForPropValueData Data { get; }
        /// <summary>
        /// Narrows the collection to comparing conditions for property values, the same type the
        /// registry creates from an ICompatibilityConditionForPropValue.
        /// </summary>
        new IModelCollection<IComparingConditionForPropValue> ComparingConditions { get; }
    }

    #endregion
}
