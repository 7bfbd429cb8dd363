/*
 * Holds one image property value by passing Size, Value and Signature straight through to its
 * IImagePropertyValueData. Matching and ordering are handed to static ImagePropertyValueProxy
 * helpers, so a stored value and an editing proxy follow the same rules. ToProxy builds such a
 * proxy from the current bytes together with the stored Hash and Signature. Equality checks only
 * Hash and Signature and never looks at the bytes. Member-change events from the data object are
 * raised again as property-change notifications under the same names.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Raw;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties
{
    /// <summary>
    /// Класс, представляющий значение свойства типа ImagePropertyValue.
    /// </summary>
    public class ImagePropertyValue : PropertyValue, IImagePropertyValue
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса ImagePropertyValue.
        /// </summary>
        public ImagePropertyValue(IImagePropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
        }

        /// <summary>
        /// Данные свойства ptImage.
        /// </summary>
        public new IImagePropertyValueData Data
        { get { return (IImagePropertyValueData)base.Data; } }

        /// <inheritdoc />
        public int Size { get { return Data.Size; } set { Data.Size = value; } }

        /// <inheritdoc />
        public Byte[] Value { get { return Data.Value; } set { Data.Value = value; } }

        /// <summary>
        /// The property is private, so other code can read it only through GetSignature; every read
        /// goes to the data object, so nothing is cached here.
        /// </summary>
        private Guid Signature { get { return Data.Signature; } set { Data.Signature = value; } }


        /// <inheritdoc />
        public override PropertyDefinitionType GetPropertyValueType()
        { return PropertyDefinitionType.Image; }

        /// <inheritdoc />
        public override PropertyValueProxy ToProxy()
        {
            // Hash and Signature go to the proxy paired in one ValueHash, next to the byte array
            // itself.
            return new ImagePropertyValueProxy(Value,
                                               Registry.CommonModelRegistry,
                                               new ValueHash(Hash, Signature));
        }

        /// <inheritdoc />
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            // Matching is done by the same static routine the proxy type uses, so a value and its
            // proxy answer a pattern the same way.
            return ImagePropertyValueProxy.Suited(this, operation, options, pattern);
        }

        /// <inheritdoc />
        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return ImagePropertyValueProxy.CompareTo(this, otherValue);
        }

        /// <inheritdoc />
        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // Two images count as equal only when the other value is an IRawValue and both its
            // Hash and its signature match. For example, another raw value with the same Hash but
            // a different Signature returns false, and any value that is not an IRawValue returns
            // false.
            return otherValue is IRawValue
                && Hash == otherValue.Hash
                && Signature == otherValue.GetSignature();
        }

        /// <inheritdoc />
        public override Byte[] ToBytes()
        { return RawValueTools.GetBytes(this); }

        /// <inheritdoc />
        public override Guid GetSignature()
        { return Signature; }

        /// <inheritdoc />
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // The base handling runs first, so its notifications come before the image-specific
            // ones below.
            base.ProcessMemberChangedEvent(memberName);

            // Only Signature, Size and Value are raised again here; any other member name is
            // handled by the base call alone.
            switch (memberName)
            {
                // The Signature change is announced even though the property is private.
                case "Signature":
                    OnPropertyChanged("Signature");
                    break;
                case "Size":
                    OnPropertyChanged("Size");
                    break;
                case "Value":
                    OnPropertyChanged("Value");
                    break;
            }
        }
    }
}
