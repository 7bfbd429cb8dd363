/*
 * Declares a simple search condition: a custom condition that also owns one property value. It
 * combines a property definition, a contract and a link definition end with an integer operation,
 * integer options and a target qualifier. ConditionScope exposes the PropertyConditionScope that
 * the condition refers to.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface ISimpleCondition

    /// <summary>
    /// Простое условие
    /// </summary>
    public interface ISimpleCondition : ISinglePropertyValueOwner, ICustomCondition
    {
        new ISimpleConditionData Data { get; }
        /// <summary>
        /// Operation and Options are untyped ints, and this interface defines no meaning for their
        /// values.
        /// </summary>
        int Operation { get; set; }
        int Options { get; set; }
        IContract Contract { get; }
        ILinkDefinitionEnd LinkDefinitionEnd { get; }
        IPropertyDefinition Definition { get; }
        IProperty AssignedPropValueProperty { get; }
        IPropertyValue Value { get; }
        PropertyConditionScope ConditionScope { get; }
        ISearchConditionTargetQualifier SearchConditionTargetQualifier { get; }
    }

	#endregion
}
