/*
 * Describes the Image property type. The metadata class allows only equality and presence
 * operations, and the mixed-comparison meta maps Equal and NotEqual to themselves. The proxy holds
 * the raw bytes and their size. Matching and Equal never compare the bytes directly: they compare
 * Hash and GetSignature instead, and CompareTo hands ordering to RawValueTools.
 * GetPropValueCreateParameters likewise passes on the hash and signature rather than the bytes.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Raw;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>
    /// метамодель для типа свойства Изображение.
    /// </summary>
    public class ImagePropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        /// <summary>
        /// Конструктор объекта <see cref="ImagePropertyDefinitionMetadata"/>.
        /// </summary>
        public ImagePropertyDefinitionMetadata() : base(StringResources.MetaInformationImage)
        {
            // Operations must be added by Define before BindOperationsAndOptions is called.
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Перечисление <see cref="ImageComparisonOperation"/> операций, допустимых для типа свойства Изображение.
        /// </summary>
        internal sealed override void Define()
        {
            // There are no ordering or containment operations for images, only equality,
            // inequality and the null/any checks.
            AddOperation(new ComparisonOperation((int)ImageComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual));
            AddOperation(new ComparisonOperation((int)ImageComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual));
            AddOperation(new ComparisonOperation((int)ImageComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)ImageComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));
        }

        /// <summary>
        /// Тип метадаты метасвойства.
        /// </summary>
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Image;

        /// <summary>
        /// Тип сопоставления с разными типами свойств.
        /// </summary>
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.Image;

        /// <summary>
        /// ИД типа свойства.
        /// </summary>
        public override Guid Id => Guid.Empty;

        /// <summary>
        /// Возвращает или задает флаг, является ли тип свойства сравнимым.
        /// </summary>
        public override bool IsComparable => true;
    }

    /// <summary>
    /// Reverse operations config of type Other types to Image.
    /// </summary>
    public class ImagePropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
    {
        /// <inheritdoc />
        protected override void FillReverseOperationsMap()
        {
            // Only Equal and NotEqual get reverse records. Each is paired with its own id, because
            // swapping the operands does not change either result.
            AddReverseOperationsRecord(ImageComparisonOperation.Equal);
            AddReverseOperationsRecord(ImageComparisonOperation.NotEqual);
        }

        private void AddReverseOperationsRecord(ImageComparisonOperation operation)
        {
            var operationId = (int)operation;
            AddReverseOperationsRecord(operationId, operationId);
        }
    }

    /// <summary>
    /// Объект прокси, содержащий значение Изображения-свойства.
    /// </summary>
    public class ImagePropertyValueProxy : PropertyValueProxy, IRawValue
    {
        /// <summary>
        /// Конструктор объекта <see cref="ImagePropertyValueProxy"/>.
        /// </summary>
        public ImagePropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(Array.Empty<byte>(), commonModelRegistry)
        {
        }

        /// <summary>
        /// Конструктор объекта <see cref="ImagePropertyValueProxy"/>.
        /// </summary>
        public ImagePropertyValueProxy(IReadOnlyCollection<byte>? value, ICommonModelRegistry commonModelRegistry, ValueHash? hash = null) : base(PropertyDefinitionType.Image, commonModelRegistry, hash)
        {
            // A null collection sets IsNull and leaves Value null and Size 0. An empty collection
            // is a non-null value of size 0.
            if (value == null)
            {
                IsNull = true;
                return;
            }
            // A byte[] argument is stored as the same array, while any other collection is copied
            // by ToArray. Size takes the collection's Count, so it matches Value.Length.
            Value = value is byte[] byteArray ? byteArray : value.ToArray();
            Size = value.Count;
        }

        /// <summary>
        /// Значение свойства.
        /// </summary>
        public byte[] Value { get; }

        /// <summary>
        /// Размер значения в байтах.
        /// </summary>
        public int Size { get; }

        /// <inheritdoc />
        public override Dictionary<string, object> GetPropValueCreateParameters()
        {
            // Only the hash and signature are passed on, not the image bytes, which matches how
            // Equal and Suited identify images.
            return new Dictionary<string, object>
            {
                { "Hash", Hash },
                { "Signature", GetSignature() }
            };
        }

        /// <inheritdoc />
        public override string AsString()
        {
            // For a 5-byte image this gives "Size=5". For a null proxy, Value?.Length is null and
            // interpolates as empty, giving "Size=".
            return $"Size={Value?.Length}";
        }

        /// <summary>
        /// Проверка совпадения значения с критерием.
        /// </summary>
        /// <param name="propValue">Значение.</param>
        /// <param name="operation">Операция сравнения.</param>
        /// <param name="options">Опции сравнения.</param>
        /// <param name="pattern">Критерий.</param>
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            // Equal requires both Hash and signature to match, and NotEqual is its exact negation.
            // Unlisted codes throw ArgumentOutOfRangeException, NullValue and None always give
            // false, and AnyValue always gives true.
            switch ((ImageComparisonOperation)operation)
            {
                case ImageComparisonOperation.Equal:
                    return propValue.Hash == pattern.Hash && propValue.GetSignature() == pattern.GetSignature();
                case ImageComparisonOperation.NotEqual:
                    return propValue.Hash != pattern.Hash || propValue.GetSignature() != pattern.GetSignature();
                case ImageComparisonOperation.None:
                    return false;
                case ImageComparisonOperation.NullValue:
                    return false;
                case ImageComparisonOperation.AnyValue:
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

        /// <summary>
        /// Сравнение значения с другим значением.
        /// </summary>
        /// <param name="propValue">Значение=источник.</param>
        /// <param name="otherValue">Значение=приемник.</param>
        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            // A null otherValue gives 1, and a non-null value that is not IRawValue throws
            // InvalidCastException on the cast.
            var b = (IRawValue)otherValue;
            if (b == null)
            {
                return 1;
            }
            return RawValueTools.Compare((IRawValue)propValue, b);
        }

        /// <inheritdoc />
        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        /// <inheritdoc />
        public override bool Equal(IPropertyValueCommon? otherValue)
        {
            // A null value, or one that is not IRawValue, gives false. Otherwise the result
            // depends only on Hash and signature, the same test Suited uses for Equal.
            if (otherValue is IRawValue b)
            {
                return Hash == otherValue.Hash && GetSignature() == otherValue.GetSignature();
            }
            return false;
        }

        /// <inheritdoc />
        public override byte[] ToBytes()
        {
            // This returns the stored array itself, not a copy.
            return Value;
        }
    }
}
