/*
 * Wraps an IEnumDoubleItemData and exposes its double Value, with the property definition resolved
 * through the registry's factory. Setting Value writes through to the data and recalculates the
 * hash only when the value read back has changed. GetBytes serializes the value together with the
 * definition id. The value hash is built from the value and Description instead. Member-change
 * notifications from the base are re-raised as PropertyChanged for Value and PropertyDefinition.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double
{
    /// <summary>
    /// Хранит характеристики какого-либо объекта. Релизует интерфейс IEnumDoubleItem
    /// </summary>
    public class EnumDoubleItem : EnumWithDescriptionItem, IEnumDoubleItem
    {
        /// <summary>
        /// Kept so PropertyDefinition can reach the definitions factory; the base receives the same
        /// registry.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// ctor
        /// </summary>
        public EnumDoubleItem(
            IEnumDoubleItemData data, 
            IPropertiesModelRegistry registry, 
            ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        /// <summary>
        /// Данные
        /// </summary>
        public new IEnumDoubleItemData Data => (IEnumDoubleItemData)base.Data;

        /// <summary>
        /// Значение
        /// </summary>
        public double Value
        {
            get
            {
                return Data.Value;
            }
            set
            {
                // Both values are read through the getter, so any change Data makes to what it
                // stores is compared, not the raw argument.
                var currentValue = Value;
                Data.Value = value;
                var afterValue = Value;
                // время тратить на подсчет хэша нужно только когда значение изменилось
                if (currentValue != afterValue)
                {
                    // If the old and new values are both NaN the inequality is still true, so the
                    // hash is recomputed anyway.
                    RecalculateHash();
                }
            }
        }

        /// <summary>
        /// Описание
        /// </summary>
        public IEnumDoublePropertyDefinition PropertyDefinition
        {
            get
            {
                // Goes through the factory on every read instead of caching, so it reflects
                // whatever Data.PropertyDefinition currently holds.
                return _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumDoublePropertyDefinition(Data.PropertyDefinition);
            }
        }

        protected override IRowPropertyDefinition RowPropertyDefinition => PropertyDefinition;

        protected override byte[] GetBytes()
        {
            using var bytes = new MemoryStream();
            // leaveOpen is true so disposing the writer flushes it without closing the stream that
            // ToArray reads afterwards.
            using (var wrtier = new BinaryWriter(bytes, Encoding.UTF8, true))
            {
                // Eight bytes for the double, then the id string written length-prefixed in UTF-8.
                wrtier.Write(Value);
                wrtier.Write(PropertyDefinition.Id.ToString());
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// Unlike GetBytes, this hash uses Description rather than the definition id.
        /// </summary>
        protected override int CalculateValueHash() => PropertyValueProxy.ComputeIntHash(EnumDoubleValueTools.GetBytes(Value, Description));

        protected override IEnumerable<IEnumWithDescriptionPropertyValueData> GetEnumWithDescriptionPropertyValueData()
        {
            return Data.PropValueEnum;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // The base processes its own members first; only the two members below are forwarded
            // here.
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Value):
                    OnPropertyChanged(nameof(Value));
                    break;
                case nameof(PropertyDefinition):
                    OnPropertyChanged(nameof(PropertyDefinition));
                    break;
            }
        }
    }
}
