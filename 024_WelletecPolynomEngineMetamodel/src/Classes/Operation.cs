/*
 * Models an operation whose parameters, name, static flag and visibility stay in step along a
 * chain of redefinitions. When IsRedefines is true, setters and parameter edits are forwarded to
 * the redefined operation. That operation applies the change and then pushes it down through its
 * Changed handlers and parameter hooks to each operation in its redefining list. Parameter
 * creation and deletion run inside undo groups as commands. Assigning RedefinedOperation validates
 * the target, rebuilds the parameter list as copies of the target's parameters, and then asks the
 * owning classifier to recompute its redefinable elements.
 */
using System;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal class Operation : RedefinableElement, IOperation
    {
        #region Fields & Properties

        /// <summary>
        /// Holds only the non-return parameters. The return parameter lives separately in
        /// EvpReturnParameter.
        /// </summary>
        private readonly ElementCollection<IParameter> _parameters;
        /// <summary>
        /// View over the base RedefiningElements. It is the set that every propagation loop in this
        /// class walks.
        /// </summary>
        private readonly SubsettedCollection<IOperation, IRedefinableElement> _redefiningOperations;

        public override string Name
        {
            get => EvpName.Value;
            set
            {
                // A redefining operation does not change its own name directly. The redefined
                // operation's OnOperationNameChanged then copies the new name back into each of
                // its redefining operations.
                if (IsRedefines)
                    RedefinedOperation.Name = value;
                else
                    EvpName.Value = value;
            }
        }

        public bool IsStatic
        {
            get => EvpIsStatic.Value;
            set
            {
                if (IsRedefines)
                    RedefinedOperation.IsStatic = value;
                else
                    EvpIsStatic.Value = value;
            }
        }

        /// <summary>
        /// Unlike Name, IsStatic and Visibility, the abstract and virtual flags are set locally and
        /// are neither forwarded nor propagated.
        /// </summary>
        public bool IsAbstract
        {
            get => EvpIsAbstract.Value;
            set => EvpIsAbstract.Value = value;
        }

        public bool IsVirtual
        {
            get => EvpIsVirtual.Value;
            set => EvpIsVirtual.Value = value;
        }

        public VisibilityKind Visibility
        {
            get => EvpVisibility.Value;
            set
            {
                if (IsRedefines)
                    RedefinedOperation.Visibility = value;
                else
                    EvpVisibility.Value = value;
            }
        }

        public IElementCollection<IParameter> Parameters => _parameters;

        /// <summary>
        /// Rebuilt on each call with the return parameter appended last, so an operation with two
        /// parameters reports a count of 3.
        /// </summary>
        public IElementCollection<IParameter> AllParameters =>
            new ElementCollection<IParameter>(null, _parameters, true) {EvpReturnParameter.Value};

        public IParameter ReturnParameter
        {
            get => EvpReturnParameter.Value;
            set => EvpReturnParameter.Value = value;
        }

        public new IBehavioredClassifier Owner
        {
            get => (IBehavioredClassifier) base.Owner;
            set => base.Owner = value;
        }

        public IOperation RedefinedOperation
        {
            get => (IOperation) EvpRedefinedElement.Value;
            // The explicit cast throws InvalidCastException if the value is not a
            // RedefinableElement.
            set => EvpRedefinedElement.Value = (RedefinableElement) value;
        }

        public IElementCollection<IOperation> RedefiningOperations => _redefiningOperations;

        public readonly EventedProperty<bool> EvpIsStatic;
        public readonly EventedProperty<bool> EvpIsAbstract;
        public readonly EventedProperty<bool> EvpIsVirtual;
        public readonly EventedProperty<VisibilityKind> EvpVisibility;
        public readonly EventedProperty<IParameter> EvpReturnParameter;

        #endregion

        #region Constructors

        public Operation(IModel? model, Guid id, string name)
            :
            base(model, id, name, ElementKind.Operation)
        {
            _redefiningOperations = new SubsettedCollection<IOperation, IRedefinableElement>(RedefiningElements);

            // properties
            EvpIsStatic = new EventedProperty<bool>(this, "IsStatic");
            EvpIsAbstract = new EventedProperty<bool>(this, "IsAbstract");
            EvpIsVirtual = new EventedProperty<bool>(this, "IsVirtual");
            EvpVisibility = new EventedProperty<VisibilityKind>(this, "Visibility");
            EvpReturnParameter = new EventedProperty<IParameter>(this, "ReturnParameter");

            // Every operation starts with a return parameter typed as the void primitive and owned
            // by this operation. It is set before any event handler is attached.
            EvpReturnParameter.SetValue(new Parameter(model, Guid.NewGuid(), "return")
            {
                Owner = this, Direction = DirectionKind.Return, TypeClassifier = GlobalData.PrimitiveDataTypes[ClassifierType.Void]
            });

            // events handlers
            EvpRedefinedElement.PropertyName = "RedefinedOperation";
            EvpRedefinedElement.Changing += OnRedefinedOperationChanging;
            EvpRedefinedElement.Changed += OnRedefinedOperationChanged;
            EvpRedefinedElement.ValueChange += OnRedefinedOperationValueChange;
            EvpName.Changed += OnOperationNameChanged;
            EvpIsStatic.Changed += OnOperationIsStaticChanged;
            EvpVisibility.Changed += OnOperationVisibilityChanged;
            _parameters = new ElementCollection<IParameter>(model, true) {ExternalEventsEnabled = true};
        }

        #endregion

        #region Auxiliary Methods

        /// <summary>
        /// Sets owner and direction, adds the parameter to the model, then places it. A return
        /// parameter replaces ReturnParameter and is not propagated. Any other direction is
        /// appended and mirrored into each redefining operation as a new Parameter with the same
        /// name and direction; the type is not copied here. EndUndoGroup sits in finally, so the
        /// group closes even when a command throws.
        /// </summary>
        private IParameter AppendParameter(IParameter iParameter, DirectionKind direction)
        {
            BeginUndoGroup();
            try
            {
                var i = (Parameter) iParameter;
                i.Owner = this;
                i.Direction = direction;
                ExecuteCommand(new AddToModelCommand(i));
                switch (direction)
                {
                    case DirectionKind.Return:
                        EvpReturnParameter.Value = iParameter;
                        break;
                    default:
                        ExecuteCommand(new AddParameterCommand(this, iParameter));

                        // add corresponding parameter to all redefining operations
                        foreach (var o in _redefiningOperations.Cast<Operation>())
                            o.AppendParameter(new Parameter(Model, Guid.NewGuid(), iParameter.Name), direction);
                        break;
                }

                return iParameter;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Writes straight to the collection, with no undo group, model registration or propagation
        /// to redefining operations.
        /// </summary>
        public void AddParameter(IParameter parameter, int index = -1)
        {
            _parameters.AddElement(parameter, index);
        }

        public int RemoveParameter(IParameter parameter)
        {
            return _parameters.RemoveElement(parameter);
        }

        /// <summary>
        /// When IsRedefines is true, the redefined operation creates the parameter, and its
        /// AppendParameter then adds a same-named copy back into this operation.
        /// </summary>
        public IParameter CreateParameter(string name, DirectionKind direction)
        {
            return !IsRedefines
                ? AppendParameter(new Parameter(Model, Guid.NewGuid(), name), direction)
                : RedefinedOperation.CreateParameter(name, direction);
        }

        /// <summary>
        /// The caller-supplied id applies only to the parameter created on the non-redefining
        /// operation. Copies in redefining operations get fresh Guids.
        /// </summary>
        public IParameter CreateParameter(Guid id, string name, DirectionKind direction)
        {
            return !IsRedefines
                ? AppendParameter(new Parameter(Model, id, name), direction)
                : RedefinedOperation.CreateParameter(id, name, direction);
        }

        /// <summary>
        /// Removal is delegated to the owner, which must be a BehavioredClassifier or the cast
        /// throws.
        /// </summary>
        public override void Delete()
        {
            ((BehavioredClassifier) Owner).DeleteOperation(this);
        }

        /// <summary>
        /// Removes the parameter from this operation and the model first. Then each redefining
        /// operation drops its own counterpart, located by name, which recurses down the chain.
        /// </summary>
        private void DropParameter(IParameter iParameter)
        {
            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemoveParameterCommand(this, iParameter));
                var i = (Parameter) iParameter;
                ExecuteCommand(new RemoveFromModelCommand(i));

                // remove corresponding parameter from all redefining operations
                foreach (var o in _redefiningOperations.Cast<Operation>())
                    o.DropParameter(o.GetSameParameter(iParameter));
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Matches by name, so parameter names must be unique within an operation. First throws
        /// InvalidOperationException when no parameter has that name. Any return-direction argument
        /// maps to ReturnParameter.
        /// </summary>
        public IParameter GetSameParameter(IParameter parameter)
        {
            return parameter.Direction != DirectionKind.Return
                ? _parameters.First(item => item.Name == parameter.Name)
                : ReturnParameter;
        }

        /// <summary>
        /// A redefining operation translates the parameter to the redefined operation's same-named
        /// one and deletes there, which then cascades back down. The return parameter is never in
        /// _parameters, so passing it here throws ParameterNotExists.
        /// </summary>
        public void DeleteParameter(IParameter iParameter)
        {
            if (IsRedefines)
            {
                RedefinedOperation.DeleteParameter(((Operation) RedefinedOperation).GetSameParameter(iParameter));
                return;
            }

            if (iParameter == null)
                throw new InvalidArgument("parameter");
            if (!_parameters.Contains(iParameter))
                throw new InvalidOperation(ErrorStrings.ParameterNotExists);

            DropParameter(iParameter);
        }

        /// <summary>
        /// Compares name, total parameter count, return type by reference, then type and direction
        /// position by position. Parameter names are ignored. Equal AllParameters counts imply
        /// equal Parameters counts, so indexing operation.Parameters is in range. Example: f(int)
        /// returning void versus f(int x) returning void gives true, while f(int) versus f(long)
        /// gives false.
        /// </summary>
        public bool CompareSignature(IOperation operation)
        {
            if (IsRedefines) return RedefinedOperation.CompareSignature(operation);

            if (Name != operation.Name) return false;

            if (AllParameters.Count != operation.AllParameters.Count)
                return false;

            var myReturnParameter = ReturnParameter;
            var operationReturnParameter = operation.ReturnParameter;
            if (myReturnParameter == null || operationReturnParameter == null)
                return false;

            if (!ReferenceEquals(myReturnParameter.TypeClassifier, operationReturnParameter.TypeClassifier))
                return false;

            for (var i = 0; i < Parameters.Count; i++)
            {
                var parameter = Parameters[i];
                var parameter1 = operation.Parameters[i];
                if (!ReferenceEquals(parameter.TypeClassifier, parameter1.TypeClassifier) ||
                    parameter.Direction != parameter1.Direction)
                    return false;
            }

            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs before the new value is stored. A null value, meaning the redefinition is cleared,
        /// leaves the parameters untouched. Throwing here leaves the current parameters in place.
        /// </summary>
        protected void OnRedefinedOperationChanging(object sender, PropChangeEventArgs eventArgs)
        {
            var newOperation = (IOperation) eventArgs.NewValue;
            if (newOperation == null) return;

            // can redefine only operations from its supertype(s)
            if (!Owner.AllRedefinableOperations.Contains(newOperation))
                throw new InvalidOperation(ErrorStrings.OperationClassifiersMismatch);

            // remove all parameters
            while (_parameters.Count > 0) DropParameter(_parameters[0]);
            
            // copy new type parameters to this operation with all properties 
            foreach (var newParameter in newOperation.AllParameters)
            {
                // AllParameters includes the return parameter, so this loop also replaces
                // ReturnParameter through the Return branch of AppendParameter.
                var param = AppendParameter(new Parameter(Model, Guid.NewGuid(), newParameter.Name), newParameter.Direction);
                param.TypeClassifier = newParameter.TypeClassifier;
                param.Multiplicity.Value = newParameter.Multiplicity.Value;
                param.IsOrdered = newParameter.IsOrdered;
                param.IsUnique = newParameter.IsUnique;
            }
        }

        /// <summary>
        /// The owner is recomputed first, even when the redefinition was cleared.
        /// </summary>
        protected void OnRedefinedOperationChanged(object sender, PropChangeEventArgs eventArgs)
        {
            OnRedefinedOperationValueChange();

            var originalOperation = RedefinedOperation;
            if (originalOperation == null) return;

            // set this operation properties according redefined operation
            EvpName.SetValueAndRaise(originalOperation.Name);
            EvpIsStatic.SetValueAndRaise(originalOperation.IsStatic);
            EvpVisibility.SetValueAndRaise(originalOperation.Visibility);
        }

        protected void OnRedefinedOperationValueChange()
        {
            ((BehavioredClassifier) Owner).RecomputeRedefinableElements();
        }

        /// <summary>
        /// Assigning EvpName.Value raises each target's own Changed event, so the name flows down
        /// the whole redefinition chain.
        /// </summary>
        protected void OnOperationNameChanged(object sender, PropChangeEventArgs eventArgs)
        {
            // change name for all redefining operations
            foreach (var o in _redefiningOperations.Cast<Operation>())
                o.EvpName.Value = Name;
        }

        protected void OnOperationIsStaticChanged(object sender, PropChangeEventArgs eventArgs)
        {
            // change IsStatic for all redefining operations
            foreach (var o in _redefiningOperations.Cast<Operation>())
                o.EvpIsStatic.Value = IsStatic;
        }

        protected void OnOperationVisibilityChanged(object sender, PropChangeEventArgs eventArgs)
        {
            // change Visibility for all redefining operations
            foreach (var o in _redefiningOperations.Cast<Operation>())
                o.EvpVisibility.Value = Visibility;
        }

        /// <summary>
        /// Called before the rename takes effect, so GetSameParameter still finds each counterpart
        /// by the old name. The duplicate check keeps name-based matching unambiguous.
        /// </summary>
        public void OnParameterNameChanging(Parameter parameter, string newName)
        {
            if (_parameters.Any(item => item.Name == newName)) // this parameter already exists
                throw new InvalidOperation(string.Format(ErrorStrings.ParameterAlreadyExists, newName));

            // change name for all corresponding parameters in all redefining operations
            foreach (var o in _redefiningOperations.Cast<Operation>())
                ((Parameter) o.GetSameParameter(parameter)).EvpName.Value = newName;
        }

        /// <summary>
        /// Counterparts are found by name, so this relies on names already being identical across
        /// the redefinition chain.
        /// </summary>
        public void OnParameterTypeClassifierChanging(Parameter parameter, ITypeClassifier newClassifier)
        {
            // change TypeClassifier for all corresponding parameters in all redefining operations
            foreach (var o in _redefiningOperations.Cast<Operation>())
                ((Parameter) o.GetSameParameter(parameter)).EvpTypeClassifier.Value = newClassifier;
        }

        /// <summary>
        /// The lookup uses the parameter's current direction. A parameter still marked Return is
        /// therefore mapped to each redefining operation's ReturnParameter.
        /// </summary>
        public void OnParameterDirectionChanging(Parameter parameter, DirectionKind newDirection)
        {
            // change Direction for all corresponding parameters in all redefining operations
            foreach (var o in _redefiningOperations.Cast<Operation>())
                ((Parameter) o.GetSameParameter(parameter)).EvpDirection.Value = newDirection;
        }

        #endregion
    }
}
