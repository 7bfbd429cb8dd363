/*
 * Extends a common property value with its definition type, its null state, its string form and
 * the parameters needed to create it.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// Значение свойства, объединяющее <see cref="IPropertyValueCommon"/> и <see cref="IAbstractValue"/>
    /// </summary>
    public interface IPropertyValueProxy : IPropertyValueCommon, IAbstractValue
    {
        PropertyDefinitionType PropertyDefinitionType { get; }
        bool IsNull { get; }
        string AsString();
        Dictionary<string, object> GetPropValueCreateParameters();
        bool IsFastEqual(int options);
        /// <summary>
        /// Redeclares the object members Equals and GetHashCode, which are separate from the Equal
        /// and Hash members inherited from IPropertyValueCommon.
        /// </summary>
        bool Equals(object obj);
        int GetHashCode();
    }
}
