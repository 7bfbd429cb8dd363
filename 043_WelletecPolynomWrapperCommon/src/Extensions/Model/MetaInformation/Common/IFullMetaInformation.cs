/*
 * Declares an identifiable, storeable source of property-definition metadata that can be looked up
 * by definition type or grouped by mixed-comparison type.
 */
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// Предоставляет мета-информацию обо всех определениях свойств из метамодели
    /// </summary>
    public interface IFullMetaInformation : IIdentificable, IStoreable
    {
        /// <summary>
        /// Returns the metadata entry for a single property definition type.
        /// </summary>
        IPropertyDefinitionMetadata GetMetadata(PropertyDefinitionType propertyDefinitionType);
        /// <summary>
        /// Returns, as a set, the definition types that belong to the given mixed-comparison group.
        /// </summary>
        ISet<PropertyDefinitionType> GetAvailableForMixedComparingTypes(PropertyDefinitionMixedComparisonType mixedComparisonType);
        /// <summary>
        /// Returns every property definition type as a set.
        /// </summary>
        ISet<PropertyDefinitionType> GetAllPropertyDefinitionTypes();
    }
}
