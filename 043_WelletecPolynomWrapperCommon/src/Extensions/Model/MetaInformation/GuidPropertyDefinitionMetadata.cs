using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Guid;
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>
    /// Метамодель для типа свойства GUID.
    /// </summary>
    public class GuidPropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        /// <summary>
        /// Конструктор объекта <see cref="GuidPropertyDefinitionMetadata"/>.
        /// </summary>
        public GuidPropertyDefinitionMetadata() : base(StringResources.MetaInformationGuid)
        {
            // Define fills the operation list before BindOperationsAndOptions is called. The
            // sealed Define cannot be redirected by a subclass during construction.
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Тип метадаты метасвойства.
        /// </summary>
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Guid;

        /// <summary>
        /// Тип сопоставления с разными типами свойств.
        /// </summary>
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.Guid;

        /// <summary>
        /// ИД типа свойства.
        /// </summary>
        public override Guid Id => Guid.Empty;

        /// <summary>
        /// Возвращает или задает флаг, является ли тип свойства сравнимым.
        /// </summary>
        public override bool IsComparable => true;

        /// <summary>
        /// Перечисление <see cref="GuidComparisonOperation"/> операций, допустимых для типа свойства GUID.
        /// </summary>
        internal sealed override void Define()
        {
            AddOperation(new ComparisonOperation((int)GuidComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual));
            AddOperation(new ComparisonOperation((int)GuidComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual));
            AddOperation(new ComparisonOperation((int)GuidComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)GuidComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));
        }
    }

    /// <summary>
    /// Метамодель свойства GUID для сопоставления со свойствами других типов.
    /// </summary>
    public class GuidPropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
    {
        /// <inheritdoc />
        protected override void FillReverseOperationsMap()
        {
            // Only Equal and NotEqual take part in comparisons with other property types. Swapping
            // the operands does not change their result, so each one maps to itself.
            AddReverseOperationsRecord(GuidComparisonOperation.Equal);
            AddReverseOperationsRecord(GuidComparisonOperation.NotEqual);
        }

        /// <summary>
        /// This helper records an operation as its own reverse.
        /// </summary>
        private void AddReverseOperationsRecord(GuidComparisonOperation operation)
        {
            var operationId = (int)operation;
            AddReverseOperationsRecord(operationId, operationId);
        }
    }

    /// <summary>
    /// Объект прокси, содержащий значение GUID-свойства.
    /// </summary>
    public class GuidPropertyValueProxy : PropertyValueProxy, IGuidValue
    {
        /// <summary>
        /// Значение свойства.
        /// </summary>
        public Guid Value { get; }

        /// <summary>
        /// Конструктор объекта <see cref="GuidPropertyValueProxy"/>.
        /// </summary>
        public GuidPropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(Guid.Empty, commonModelRegistry)
        {
        }

        /// <summary>
        /// Конструктор объекта <see cref="GuidPropertyValueProxy"/>.
        /// </summary>
        public GuidPropertyValueProxy(Guid value, ICommonModelRegistry commonModelRegistry, ValueHash? hash = null) : base(PropertyDefinitionType.Guid, commonModelRegistry, hash)
        {
            // There is no null path here, unlike the enum and image proxies. Every instance holds
            // a Guid.
            Value = value;
        }

        /// <inheritdoc />
        public override string AsString()
        {
            // The "B" format puts the value in braces as 8-4-4-4-12 hex digits with hyphens.
            return Value.ToString("B");
        }

        /// <summary>
        /// Сравнение значения с другим значением.
        /// </summary>
        /// <param name="propValue">Значение=источник.</param>
        /// <param name="otherValue">Значение=приемник.</param>
        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            // A null other value makes this value sort after it. A non-GUID value throws on the
            // cast.
            var b = (IGuidValue)otherValue;
            if (b == null)
            {
                return 1;
            }
            return GuidValueTools.Compare((IGuidValue)propValue, b);
        }

        /// <inheritdoc />
        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        /// <inheritdoc />
        public override bool Equal(IPropertyValueCommon? otherValue)
        {
            // Both the GUID type and an equal Hash are required before the values themselves are
            // compared.
            if (otherValue is IGuidValue b && Hash == otherValue.Hash)
            {
                return GuidValueTools.Equal(this, b);
            }
            return false;
        }

        /// <inheritdoc />
        public override byte[] ToBytes() => GuidValueTools.GetBytes(this);

        /// <summary>
        /// Проверка совпадения значения с критерием.
        /// </summary>
        /// <param name="propValue">Значение.</param>
        /// <param name="operation">Операция сравнения.</param>
        /// <param name="options">Опции сравнения.</param>
        /// <param name="pattern">Критерий.</param>
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            // Operation codes not listed below throw ArgumentOutOfRangeException. The options
            // argument is ignored.
            switch ((GuidComparisonOperation)operation)
            {
                case GuidComparisonOperation.None:
                    return false;
                case GuidComparisonOperation.Equal:
                    return GuidValueTools.Equal((IGuidValue)propValue, (IGuidValue)pattern);
                case GuidComparisonOperation.NotEqual:
                    return !GuidValueTools.Equal((IGuidValue)propValue, (IGuidValue)pattern);
                case GuidComparisonOperation.NullValue:
                    return false;
                case GuidComparisonOperation.AnyValue:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <inheritdoc />
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return Suited(this, operation, options, pattern);
        }
    }
}
