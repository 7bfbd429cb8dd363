/*
 * Wraps one stored true/false choice of an enumerated row property as a model item that has a
 * description. Reading and writing go through the underlying data object. A change to the stored
 * flag triggers a hash recalculation. Change notifications from the data are passed on as
 * notifications for `Value` and `PropertyDefinition`. The item can be serialized as its flag
 * followed by the id of its property definition. Its value hash is built from the flag and the
 * description instead.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool
{
    /// <summary>
    /// Элемент перечисления.
    /// </summary>
    public class EnumBoolItem : EnumWithDescriptionItem, IEnumBoolItem
    {
        private readonly IPropertiesModelRegistry _registry;

        public EnumBoolItem(IEnumBoolItemData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        /// <summary>
        /// Hides the base `Data` with the typed data interface by casting the object the base class
        /// holds. If that object is not an `IEnumBoolItemData`, the cast throws.
        /// </summary>
        public new IEnumBoolItemData Data
        {
            get
            {
                return (IEnumBoolItemData)base.Data;
            }
        }

        /// <summary>
        /// Значение элемента.
        /// </summary>
        public bool Value
        {
            get
            {
                return Data.Value;
            }
            set
            {
                // Reads the value before and after the assignment, so the hash is recalculated
                // only on a real change. Setting true on an item that is already true skips
                // `RecalculateHash`.
                bool oldHash = Value;
                Data.Value = value;
                bool newHash = Value;
                if (oldHash != newHash)
                {
                    RecalculateHash();
                }
            }
        }

        /// <summary>
        /// Определение свойства строки.
        /// </summary>
        public IEnumBoolPropertyDefinition PropertyDefinition
        {
            get
            {
                // On every read, the registry's model factory builds the definition from the
                // data's `PropertyDefinition`.
                return _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumBoolPropertyDefinition(Data.PropertyDefinition);
            }
        }

        protected override IRowPropertyDefinition RowPropertyDefinition
        {
            get
            {
                return PropertyDefinition;
            }
        }

        protected override byte[] GetBytes()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // `leaveOpen` is true, so disposing the writer flushes it without closing
                // `memoryStream`. `ToArray` runs after the writer's block ends, so it includes
                // every written byte.
                using (BinaryWriter writer = new BinaryWriter(memoryStream, Encoding.UTF8, true))
                {
                    // The layout is one byte for the flag, then the definition id as a
                    // length-prefixed UTF-8 string.
                    writer.Write(Value);
                    writer.Write(((IAbleToHaveId)this.PropertyDefinition).Id.ToString());
                }

                return memoryStream.ToArray();
            }
        }

        protected override int CalculateValueHash()
        {
            // Unlike `GetBytes`, the value hash covers the flag and the `Description`, not the
            // definition id.
            return PropertyValueProxy.ComputeIntHash(EnumBoolValueTools.GetBytes(Value, Description));
        }

        protected override IEnumerable<IEnumWithDescriptionPropertyValueData> GetEnumWithDescriptionPropertyValueData()
        {
            return Data.PropValueEnum;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // The base class handles its own members first. Only the two members specific to this
            // type get extra notifications here.
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(IEnumBoolItemData.Value):
                    OnPropertyChanged(nameof(Value));
                    break;
                case nameof(IEnumBoolItem.PropertyDefinition):
                    OnPropertyChanged(nameof(PropertyDefinition));
                    break;
            }
        }
    }
}
