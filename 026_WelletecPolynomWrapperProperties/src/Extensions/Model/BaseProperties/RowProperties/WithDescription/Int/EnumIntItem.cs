/*
 * Wraps the stored data of one integer enumeration item and exposes its integer value next to the
 * description handled by the base class. Reads and writes of Value go straight through to the data
 * object, and a write triggers RecalculateHash only when the stored number really changes. The
 * property definition is resolved through the registry's factory from the data on every read.
 * GetBytes serializes the value together with the definition id, while the value hash is built
 * from the value and the description. Change notices from the data are passed on as Value or
 * PropertyDefinition events after the base class has handled them.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using System.IO;
using System.Text;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int
{
    public class EnumIntItem : EnumWithDescriptionItem, IEnumIntItem
    {
        private readonly IPropertiesModelRegistry _registry;

        public EnumIntItem(IEnumIntItemData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        public new IEnumIntItemData Data => (IEnumIntItemData) base.Data;

        public int Value
        {
            get => Data.Value;
            set
            {
                // The comparison reads Data.Value again after the write, so it compares the old
                // stored number with what the data object now holds; assigning 5 over 5 skips
                // RecalculateHash.
                var oldValue = Value;
                Data.Value = value;
                if (oldValue != Value)
                    RecalculateHash();
            }
        }

        /// <summary>
        /// Each read goes through the factory with the current Data.PropertyDefinition, so a
        /// changed definition shows up without extra state in this class.
        /// </summary>
        public IEnumIntPropertyDefinition PropertyDefinition => _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumIntPropertyDefinition(Data.PropertyDefinition);

        protected override IRowPropertyDefinition RowPropertyDefinition => PropertyDefinition;

        protected override byte[] GetBytes()
        {
            byte[] resultValue;
            using (var stream = new MemoryStream())
            {
                // leaveOpen keeps the stream usable after the writer is disposed, and disposing
                // the writer first flushes its output before ToArray reads the bytes.
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    // Layout is a four-byte little-endian int followed by the id text as a
                    // length-prefixed UTF-8 string.
                    writer.Write(Value);
                    writer.Write(PropertyDefinition.Id.ToString());
                }
                resultValue = stream.ToArray();
            }
            return resultValue;
        }

        protected override int CalculateValueHash()
        {
            // The value hash takes the value and description, not the definition id that GetBytes
            // writes.
            return PropertyValueProxy.ComputeIntHash(EnumIntValueTools.GetBytes(Value, Description));
        }

        protected override IEnumerable<IEnumWithDescriptionPropertyValueData> GetEnumWithDescriptionPropertyValueData()
        {
            return Data.PropValueEnum;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Data.Value):
                    OnPropertyChanged(nameof(Value));
                    break;
                case nameof(Data.PropertyDefinition):
                    OnPropertyChanged(nameof(PropertyDefinition));
                    break;
            }
        }
    }
}
