/*
 * Base for model elements that records an owning element through an evented property and refuses
 * to move an owned element to a different owner.
 */
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal abstract class Element : UndoRedoElement, IElement
    {
        public readonly EventedProperty<IElement> EvpOwner;

        /// <summary>
        /// Сначала нужно отцепить инстанции от данного элемента
        /// </summary>
        public abstract void Delete();

        public IElement Owner
        {
            get { return EvpOwner.Value; }
            set { EvpOwner.Value = value; }
        }

        protected Element(IModel model)
            : base(model)
        {
            EvpOwner = new EventedProperty<IElement>(this, "Owner");
            // Handling Changing means the check runs before the new owner is stored.
            EvpOwner.Changing += OnOwnerChanging;
        }

        protected void OnOwnerChanging(object sender, PropChangeEventArgs eventArgs)
        {
            // Setting the owner from null, to null, or to the same owner is allowed. Only
            // switching between two different non-null owners throws, so an element must first be
            // detached with Owner = null.
            if (EvpOwner.Value != null && eventArgs.NewValue != null
                && !Equals(EvpOwner.Value, eventArgs.NewValue))
                throw new InvalidOperation(ErrorStrings.ModelElementAlreadyOwned);
        }
    }
}
