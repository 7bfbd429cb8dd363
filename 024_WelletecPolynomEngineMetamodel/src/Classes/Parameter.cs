/*
 * Models an operation parameter whose name, type and direction are evented properties. When the
 * owning operation redefines another operation, each setter passes the assignment to the matching
 * parameter of that operation, found by GetSameParameter, instead of changing this one. Otherwise
 * the evented property is set. Its Changing event then calls back into the owning Operation with
 * the new value before it is stored, so the operation can react inside the same undo group.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    [Smobj("em7is", "Parameter")]
    class Parameter : TypedElement, IParameter
    {
        public readonly EventedProperty<DirectionKind> EvpDirection;

        [Smprop("emuiE", "Name")]
        [Smcommand("xgjRO")]
        public override String Name
        {
            get => base.Name;
            set
            {
                // The getter still reads this parameter's own value and only assignment is
                // redirected, so in this branch this parameter's stored name is not assigned.
                if (this.Owner.RedefinedOperation is not null)
                    ((Operation)this.Owner.RedefinedOperation).GetSameParameter(this).Name = value;
                else
                    this.EvpName.Value = value;
            }
        }

        [Smprop("emHfH", "TypeClassifier")]
        [Smcommand("xgjRP")]
        public override ITypeClassifier? TypeClassifier
        {
            get => base.TypeClassifier;
            set
            {
                if (this.Owner.RedefinedOperation is not null)
                    ((Operation)this.Owner.RedefinedOperation).GetSameParameter(this).TypeClassifier = value;
                else
                    this.EvpTypeClassifier.Value = value;
            }
        }

        [Smprop("emD6b", "Direction")]
        [Smcommand("xgjRQ")]
        public DirectionKind Direction
        {
            get { return this.EvpDirection.Value; }
            set
            {
                if (this.Owner.RedefinedOperation is not null)
                    ((Operation)this.Owner.RedefinedOperation).GetSameParameter(this).Direction = value;
                else
                    this.EvpDirection.Value = value;
            }
        }

        [Smprop("emh1e", "IsReturn")]
        public bool IsReturn => this.Direction == DirectionKind.Return;

        [Smprop("emsQV", "Owner")]
        public new IOperation? Owner
        {
            get { return (IOperation?)base.Owner; }
            set { base.Owner = value; }
        }

        public Parameter(IModel model, Guid id, String name)
            : base(model, id, name, ElementKind.None)
        {
            this.EvpDirection = new EventedProperty<DirectionKind>(this, "Direction");
            // Handlers are attached to Changing rather than Changed, so the operation sees the new
            // value while the parameter still holds the old one.
            this.EvpName.Changing += this.OnParameterNameChanging;
            this.EvpTypeClassifier.Changing += this.OnParameterTypeClassifierChanging;
            this.EvpDirection.Changing += this.OnParameterDirectionChanging;
        }

        /// <summary>
        /// Deletion is delegated to the owning Operation, which requires Owner to be an Operation
        /// instance.
        /// </summary>
        [Smcommand("emA2", "DeleteParameter", "xgjT9")]
        public override void Delete()
        {
            ((Operation)this.Owner).DeleteParameter(this);
        }

        protected void OnParameterNameChanging(object? sender, PropChangeEventArgs eventArgs)
        {
            ((Operation)this.Owner).OnParameterNameChanging(this, (String)eventArgs.NewValue);
        }

        protected void OnParameterTypeClassifierChanging(object? sender, PropChangeEventArgs eventArgs)
        {
            ((Operation)this.Owner).OnParameterTypeClassifierChanging(this, (ITypeClassifier)eventArgs.NewValue);
        }

        protected void OnParameterDirectionChanging(object? sender, PropChangeEventArgs eventArgs)
        {
            ((Operation)this.Owner).OnParameterDirectionChanging(this, (DirectionKind)eventArgs.NewValue);
        }
    }
}
