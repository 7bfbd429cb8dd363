/*
 * Base for classifier properties, holding the visibility, static, default value, read-only and
 * derived values as evented properties. When RedefinedElement is set, the Visibility, IsStatic and
 * IsReadOnly getters read the redefined property, and their setters write both to it and to this
 * property's own value. DefaultValue and IsDerived always use this property's own value. The
 * constructor links name and type changes to the owning classifier: a name change asks it to
 * recompute redefinable elements, and a type change clears the default value and can remove this
 * property's slots.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Абстрактный класс свойств классифайера.
    /// </summary>
    [Smobj("em1iV", "Property")]
    internal abstract class Property : TypedElement, IProperty
    {
        public readonly EventedProperty<VisibilityKind> EvpVisibility;
        public readonly EventedProperty<Boolean> EvpIsStatic;
        public readonly EventedProperty<IValueSpecification?> EvpDefaultValue;
        public readonly EventedProperty<Boolean> EvpIsReadOnly;
        public readonly EventedProperty<Boolean> EvpIsDerived;

        /// <summary>
        /// Получает или задает видимость свойства.
        /// </summary>
        [Smprop("emv9c", "Visibility")]
        [Smcommand("xgl13")]
        public VisibilityKind Visibility
        {
            get => this.IsRedefines ? ((IProperty)this.RedefinedElement!).Visibility : this.EvpVisibility.Value;
            set
            {
                // The setter does not return after passing the value on. This property's own value
                // is also assigned, so its stored copy matches the last value set through it, and
                // the getter returns that copy once RedefinedElement is cleared.
                if (this.IsRedefines)
                    ((IProperty)this.RedefinedElement!).Visibility = value;

                this.EvpVisibility.Value = value;
            }
        }

        /// <summary>
        /// Получает или задает признак статичности свойства.
        /// </summary>
        [Smprop("emRbT", "IsStatic")]
        [Smcommand("xgl14")]
        public Boolean IsStatic
        {
            get => this.IsRedefines ? ((IProperty)this.RedefinedElement!).IsStatic : this.EvpIsStatic.Value;
            set
            {
                if (this.IsRedefines)
                    ((IProperty)this.RedefinedElement!).IsStatic = value;

                this.EvpIsStatic.Value = value;
            }
        }

        /// <summary>
        /// Получает или задает значение свойства по умолчанию.
        /// </summary>
        [Smprop("emE82", "DefaultValue")]
        [Smcommand("xgl15")]
        public IValueSpecification? DefaultValue
        {
            get => this.EvpDefaultValue.Value;
            set => this.EvpDefaultValue.Value = value;
        }

        /// <summary>
        /// Получает или задает признак ReadOnly свойства.
        /// </summary>
        [Smprop("emd8I", "IsReadOnly")]
        [Smcommand("xgl16")]
        public Boolean IsReadOnly
        {
            get => this.IsRedefines ? ((IProperty)this.RedefinedElement!).IsReadOnly : this.EvpIsReadOnly.Value;
            set
            {
                if (this.IsRedefines)
                    ((IProperty)this.RedefinedElement!).IsReadOnly = value;

                this.EvpIsReadOnly.Value = value;
            }
        }

        /// <summary>
        /// Получает или задает признак производности значения свойства.
        /// </summary>
        [Smprop("emorf", "IsDerived")]
        [Smcommand("xgl17")]
        public Boolean IsDerived
        {
            get => this.EvpIsDerived.Value;
            set => this.EvpIsDerived.Value = value;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Property"/>.
        /// </summary>
        protected Property(IModel model, Guid id, String name, ElementKind kind)
            : base(model, id, name, kind)
        {
            this.EvpVisibility = new EventedProperty<VisibilityKind>(this, "Visibility");
            this.EvpIsStatic = new EventedProperty<Boolean>(this, "IsStatic");
            this.EvpDefaultValue = new EventedProperty<IValueSpecification?>(this, "DefaultValue");
            this.EvpIsReadOnly = new EventedProperty<Boolean>(this, "IsReadOnly");
            this.EvpIsDerived = new EventedProperty<Boolean>(this, "IsDerived");

            // ValueChange fires on any real change of the stored name, including SetValue calls
            // that skip undo, so the owner's recomputation also runs for those.
            this.EvpName.ValueChange += this.OnNameValueChange;
            this.EvpTypeClassifier.Changing += this.OnTypeClassifierChanging2;
        }

        /// <summary>
        /// Обработчик изменения имени свойства.
        /// </summary>
        protected void OnNameValueChange()
        {
            (this.Owner as Classifier)?.RecomputeRedefinableElements();
        }

        protected void OnTypeClassifierChanging2(object? sender, PropChangeEventArgs eventArgs)
        {
            // A non-null new type clears DefaultValue. Changing runs inside the undo group opened
            // by the type assignment, so this clearing is undone together with the type change.
            if (eventArgs.NewValue is not null)
                this.DefaultValue = null;

            // Slots are removed from the owning classifier only when the old type's Type is not
            // ClassifierType.Unknown. Both casts require the old value to be a TypeClassifier and
            // the owner to be a Classifier.
            if (((TypeClassifier)eventArgs.OldValue!).Type != ClassifierType.Unknown)
                ((Classifier)this.Owner!).RemovePropertySlots(this);
        }
    }
}
