/*
 * Tracks redefinition and subsetting links between model elements. Each element keeps the element
 * it redefines, plus collections of the elements that redefine it, the elements it subsets and the
 * elements that subset it. AppendSubsettedElement and RemoveSubsettedElement keep the subsetted
 * and subsetting sides paired. The RedefinedElement setter keeps the redefined element's
 * RedefiningElements in step with this element's value.
 */
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Абстрактный класс переопределяемого элемента.
    /// </summary>
    [Smobj("emypF", "RedefinableElement")]
    internal abstract class RedefinableElement : ModelElement, IRedefinableElement
    {
        /// <summary>
        /// Elements that redefine this one. The collection is filled from the redefining side,
        /// through other elements' RedefinedElement setters or the Append and Remove methods below.
        /// </summary>
        protected readonly ElementCollection<IRedefinableElement> RedefiningElements;
        public readonly ElementCollection<IRedefinableElement> SubsettedElements;
        /// <summary>
        /// Back-references to the elements whose SubsettedElements contain this one.
        /// </summary>
        protected readonly ElementCollection<IRedefinableElement> SubsettingElements;

        public readonly EventedProperty<RedefinableElement?> EvpRedefinedElement;

        /// <summary>
        /// Получает или задает переопределенный элемент.
        /// </summary>
        [Smprop("emp25", "RedefinedElement")]
        [Smcommand("em2uC")]
        public RedefinableElement? RedefinedElement
        {
            get => EvpRedefinedElement.Value;
            set
            {
                if (Object.Equals(EvpRedefinedElement.Value, value))
                    return;

                // Moving from A to B removes this element from A's RedefiningElements and adds it
                // to B's. Assigning null only removes it.
                EvpRedefinedElement.Value?.RedefiningElements.Remove(this);
                // SetValue stores the value without an undo command and without Changing or
                // Changed events, so this setter does not run the two handlers registered in the
                // constructor; only ValueChange is raised.
                EvpRedefinedElement.SetValue(value);
                EvpRedefinedElement.Value?.RedefiningElements.Add(this);
            }
        }

        /// <summary>
        /// Определяет, изменяет ли вызывающий элемент свойство базового класса или свойство интерфейса.
        /// </summary>
        /// <returns><b>true</b> если переопределяемый элемент задан, иначе - <b>false</b>.</returns>
        protected bool IsRedefines => this.RedefinedElement is not null;

        protected bool IsSubsets => this.SubsettedElements.Count > 0;
        /// <summary>
        /// True when a redefined element is set or at least one subsetted element is listed.
        /// </summary>
        protected bool IsOverride => this.IsRedefines || this.IsSubsets;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RedefinableElement"/>.
        /// </summary>
        protected RedefinableElement(IModel model, Guid id, String name, ElementKind kind)
            : base(model, id, name, kind)
        {
            this.RedefiningElements = new ElementCollection<IRedefinableElement>(model, true) { ExternalEventsEnabled = true };
            this.SubsettedElements = new ElementCollection<IRedefinableElement>(model, true);
            this.SubsettingElements = new ElementCollection<IRedefinableElement>(model, true) { ExternalEventsEnabled = true };
            this.EvpRedefinedElement = new EventedProperty<RedefinableElement?>(this, "RedefinedElement");

            this.EvpRedefinedElement.Changing += this.OnRedefinedElementChanging;
            this.EvpRedefinedElement.Changed += this.OnRedefinedElementChanged;
        }

        [Smcommand("emBD", "AppendSubsettedElement")]
        public void AppendSubsettedElement(IRedefinableElement element, Int32 index = -1)
        {
            // A duplicate is ignored, so the back-reference in the other element's
            // SubsettingElements is added only once.
            if (this.SubsettedElements.Contains(element))
                return;

            this.SubsettedElements.AddElement(element, index);
            ((RedefinableElement)element).SubsettingElements.Add(this);
        }

        [Smcommand("emks", "RemoveSubsettedElement")]
        public Int32 RemoveSubsettedElement(IRedefinableElement element)
        {
            var index = this.SubsettedElements.RemoveElement(element);

            // The back-reference is removed only when the element was found; a negative index is
            // returned to the caller unchanged.
            if (index >= 0)
                ((RedefinableElement)element).SubsettingElements.Remove(this);

            return index;
        }

        [Smcommand("emP54", "AppendRedefiningElement")]
        public void AppendRedefiningElement(IRedefinableElement element, Int32 index = -1)
        {
            // Only this side is updated; the added element's RedefinedElement is not changed here.
            this.RedefiningElements.AddElement(element, index);
        }

        [Smcommand("emFRe", "RemoveRedefiningElement")]
        public Int32 RemoveRedefiningElement(IRedefinableElement element)
        {
            return this.RedefiningElements.RemoveElement(element);
        }

        protected void OnRedefinedElementChanging(object? sender, PropChangeEventArgs eventArgs)
        {
            // Changing runs before the new value is stored, so RedefinedElement is still the old
            // element here and the removal command targets it.
            if (EvpRedefinedElement.Value is not null)
                this.ExecuteCommand(new RemoveRedefiningElementCommand(this.RedefinedElement!, this));
        }

        protected void OnRedefinedElementChanged(object? sender, PropChangeEventArgs eventArgs)
        {
            // Changed runs after the value command, so RedefinedElement is now the new element.
            // Both handlers run inside the undo group of a direct EvpRedefinedElement.Value
            // assignment.
            if (EvpRedefinedElement.Value is not null)
                this.ExecuteCommand(new AddRedefiningElementCommand(this.RedefinedElement!, this));
        }
    }
}
