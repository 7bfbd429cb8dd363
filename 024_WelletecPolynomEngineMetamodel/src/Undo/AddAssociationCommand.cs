/*
 * Undoable command that adds an association to a package. Redo inserts it with
 * Package.AddAssociation at the stored Index and then runs the base Redo. Undo removes that same
 * association object and then runs the base Undo.
 */
using System;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo
{
    class AddAssociationCommand : CollectionCommand
    {
        private readonly IAssociation _association;
        public AddAssociationCommand(
            IPackage package,
            IAssociation association,
            int index = -1)
            : base(package, index)
        {
            _association = association;
        }

        public override void Redo()
        {
            ((Package)Element).AddAssociation(_association, Index);
            base.Redo();
        }

        public override void Undo()
        {
            ((Package)Element).RemoveAssociation(_association);
            base.Undo();
        }
    }
}
