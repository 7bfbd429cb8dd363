using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Holds a value for one property of an instance specification.
    /// </summary>
    [Smobj("em58T", "Slot")]
    class Slot : Element, ISlot
    {
        public readonly EventedProperty<IProperty?> EvpProperty;
        public readonly EventedProperty<IValueSpecification?> EvpValueSpecification;

        [Smprop("emqKI", "Property")]
        [Smcommand("xgm7I", new[] { PropertyUsage.Show})]
        public IProperty? Property
        {
            get => EvpProperty.Value;
            set
            {
                if (value is null)
                    throw new InvalidArgument("value");
                // The first property given to a slot keeps a value set before it: the XML loader
                // sets an instance value first and the property after it.
                var changed = EvpProperty.Value is not null && !object.Equals(EvpProperty.Value, value);
                EvpProperty.Value = value;
                if (changed)
                    this.ValueSpecification = null;
            }
        }

        [Smprop("emIwK", "Owner")]
        public new IInstanceSpecification? Owner
        {
            get => (IInstanceSpecification?)base.Owner;
            set => base.Owner = value;
        }

        [Smprop("emwCl", "ValueSpecification")]
        [Smcommand("xgm7J", new[] { PropertyUsage.Show })]
        public IValueSpecification? ValueSpecification
        {
            get { return this.EvpValueSpecification.Value; }
            set { this.EvpValueSpecification.Value = value; }
        }

        public Slot(IModel model)
            : base(model)
        {
            this.EvpProperty = new EventedProperty<IProperty?>(this, "Property");
            this.EvpValueSpecification = new EventedProperty<IValueSpecification?>(this, "ValueSpecification");
        }

        [Smcommand("em5ME", "DeleteSlot")]
        public override void Delete()
        {
            // Removal goes through the owning instance specification, which must be set.
            this.Owner!.DeleteSlot(this);
        }

        /// <summary>
        /// Rejects a null property. These handlers are not attached in the constructor; the Property
        /// setter applies the same rules.
        /// </summary>
        protected void OnPropertyChanging(object? sender, PropChangeEventArgs eventArgs)
        {
            if (eventArgs.NewValue is null)
                throw new InvalidArgument("value");
        }

        /// <summary>
        /// A value is tied to its property, so a new property drops the old value.
        /// </summary>
        protected void OnPropertyChanged(object? sender, PropChangeEventArgs eventArgs)
        {
            this.ValueSpecification = null;
        }
    }
}
