/*
 * Undoable addition of an element kind to a stereotype's kind list. Redo casts the element to
 * Stereotype and adds the kind at Index, and Undo removes that kind by value. Each then calls the
 * base implementation after the change.
 */
using System;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo
{
    class AddElementKindCommand : CollectionCommand
    {
        private readonly ElementKind _kind;
        public AddElementKindCommand(
            IStereotype stereotype,
            ElementKind kind,
            int index = -1)
            : base(stereotype, index)
        {
            _kind = kind;
        }

        public override void Redo()
        {
            ((Stereotype)Element).AddKind(_kind, Index);
            base.Redo();
        }

        public override void Undo()
        {
            ((Stereotype)Element).RemoveKind(_kind);
            base.Undo();
        }
    }
}
