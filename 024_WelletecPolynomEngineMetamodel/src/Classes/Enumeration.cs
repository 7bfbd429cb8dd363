using System;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// An enumeration: a data type whose values are its named items. With AreFlags the generated
    /// values are powers of two.
    /// </summary>
    internal class Enumeration : DataType, IEnumeration
    {
        private readonly ElementCollection<IEnumerationItem> _items;

        public readonly EventedProperty<bool> EvpAreFlags;

        public Enumeration(IModel model, Guid id, string name)
            : base(model, id, name, ClassifierType.Enumeration, ElementKind.Enumeration)
        {
            _items = new ElementCollection<IEnumerationItem>(model) { ExternalEventsEnabled = true };
            EvpAreFlags = new EventedProperty<bool>(this, nameof(AreFlags));
        }

        public bool AreFlags
        {
            get => EvpAreFlags.Value;
            set => EvpAreFlags.Value = value;
        }

        public IElementCollection<IEnumerationItem> Items => _items;

        public IEnumerationItem CreateItem(string name) => CreateItem(Guid.NewGuid(), name, GenerateValue());

        public IEnumerationItem CreateItem(Guid id, string name) => CreateItem(id, name, GenerateValue());

        public IEnumerationItem CreateItem(string name, int value) => CreateItem(Guid.NewGuid(), name, value);

        public IEnumerationItem CreateItem(Guid id, string name, int value)
        {
            BeginUndoGroup();
            try
            {
                var item = new EnumerationItem(Model, id, name, this) { Classifier = this };
                item.Value = value;
                ExecuteCommand(new AddEnumItemCommand(this, item, -1));
                ExecuteCommand(new AddToModelCommand(item));
                return item;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        public void DeleteItem(IEnumerationItem enumerationItem)
        {
            if (enumerationItem == null)
            {
                throw new InvalidArgument(nameof(enumerationItem));
            }
            if (!_items.Contains(enumerationItem))
            {
                throw new InvalidOperation(ErrorStrings.EnumerationItemNotExists);
            }
            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemoveEnumItemCommand(this, enumerationItem));
                ExecuteCommand(new RemoveFromModelCommand((EnumerationItem)enumerationItem));
                ((Model)Model).RemoveAllInstanceValues(enumerationItem);
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// The next free value: one above the largest (0 for the first item), or with AreFlags the
        /// next power of two (1 for the first item).
        /// </summary>
        public int GenerateValue()
        {
            if (_items.Count == 0)
            {
                return AreFlags ? 1 : 0;
            }
            var max = _items.Max(item => item.Value);
            if (!AreFlags)
            {
                return max + 1;
            }
            var value = 1;
            while (value <= max && value > 0)
            {
                value <<= 1;
            }
            return value;
        }

        /// <summary>
        /// Change the item list without recording undo; the item commands call these.
        /// </summary>
        public void AddEnumerationItem(IEnumerationItem item, int index = -1) => _items.AddElement(item, index);

        public int RemoveEnumerationItem(IEnumerationItem item) => _items.RemoveElement(item);

        public override void Delete()
        {
            ((Package)Owner).DeleteEnumeration(this);
        }
    }

    /// <summary>
    /// One named value of an enumeration.
    /// </summary>
    internal class EnumerationItem : InstanceSpecification, IEnumerationItem
    {
        public readonly EventedProperty<int> EvpValue;

        public EnumerationItem(IModel model, Guid id, string name, IEnumeration enumeration)
            : base(model, id, name)
        {
            Enumeration = enumeration;
            EvpValue = new EventedProperty<int>(this, nameof(Value));
        }

        public IEnumeration Enumeration { get; }

        public int Value
        {
            get => EvpValue.Value;
            set => EvpValue.Value = value;
        }

        public override void Delete()
        {
            Enumeration.DeleteItem(this);
        }
    }
}
