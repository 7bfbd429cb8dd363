/*
 * A property value carries its data, its definition, its value type and whether it is a reference
 * type, and keeps the contract and direct property values that involve it. It can turn itself into
 * a PropertyValueProxy, render as text from given metadata and copy itself.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public interface IPropertyValue : IAbleToDie, IPropertyValueCommon, IModelObject
{
    IPropValueData Data { get; }
    IModelCollection<IContractPropValue> ContractPropValues { get; }
    IModelCollection<IDirectPropValue> DirectPropValues { get; }
    bool IsReferenceType { get; }
    PropertyDefinitionType GetPropertyValueType();
    PropertyValueProxy ToProxy();
    IPropertyDefinition Definition { get; }

    /// <summary>
    /// Возвращает строковое представление в соответствии с метаданными <paramref name="meta"/>.
    /// </summary>
    /// <param name="meta">Метаданные свойства.</param>
    string AsString(IPropertyDefinitionMetadata meta);

    /// <summary>
    /// Копирует свойство
    /// </summary>
    IPropertyValue MakeCopy();
}
