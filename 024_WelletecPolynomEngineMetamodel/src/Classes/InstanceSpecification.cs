using System;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// An instance of a classifier (e.g. a stereotype applied to an element): one slot per property
    /// that has a value.
    /// </summary>
    internal class InstanceSpecification : PackageableElement, IInstanceSpecification
    {
        private readonly PureCollection<ISlot> _slots;

        public readonly EventedProperty<IClassifier> EvpClassifier;

        public InstanceSpecification(IModel model, Guid id, string name)
            : base(model, id, name, ElementKind.None)
        {
            _slots = new PureCollection<ISlot>(model) { ExternalEventsEnabled = true };
            EvpClassifier = new EventedProperty<IClassifier>(this, nameof(Classifier));
        }

        public IClassifier Classifier
        {
            get => EvpClassifier.Value;
            set => EvpClassifier.Value = value;
        }

        public IPureCollection<ISlot> Slots => _slots;

        public IValueSpecification this[IProperty property] =>
            _slots.FirstOrDefault(slot => ReferenceEquals(slot.Property, property))?.ValueSpecification;

        public IValueSpecification this[string name] =>
            _slots.FirstOrDefault(slot => slot.Property != null && slot.Property.Name == name)?.ValueSpecification;

        public ISlot CreateSlot() => CreateSlot(null, null);

        public ISlot CreateSlot(IProperty property) => CreateSlot(property, null);

        public ISlot CreateSlot(IProperty property, IValueSpecification valueSpecification)
        {
            BeginUndoGroup();
            try
            {
                var slot = new Slot(Model) { Owner = this };
                ExecuteCommand(new AddSlotCommand(this, slot, -1));
                if (property != null)
                {
                    slot.Property = property;
                }
                if (valueSpecification != null)
                {
                    slot.ValueSpecification = valueSpecification;
                }
                return slot;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        public void DeleteSlot(ISlot slot)
        {
            ExecuteCommand(new RemoveSlotCommand(this, slot));
        }

        /// <summary>
        /// Change the slot list without recording undo; the slot commands call these.
        /// </summary>
        public void AddSlot(ISlot slot, int index = -1) => _slots.AddElement(slot, index);

        public int RemoveSlot(ISlot slot) => _slots.RemoveElement(slot);

        public override void Delete()
        {
            if (Owner is Package package)
            {
                package.DeleteInstance(this);
            }
            else if (Owner is IModelElement element)
            {
                element.RemoveStereotype(this);
            }
        }
    }
}
