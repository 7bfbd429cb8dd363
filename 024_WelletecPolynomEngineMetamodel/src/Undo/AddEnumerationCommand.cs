/*
 * Undoable addition of an enumeration to a package. Redo inserts it with Package.AddEnumeration at
 * Index, which is -1 when the caller gave no index, and Undo removes it. The package change runs
 * before the base Redo or Undo.
 */
using System;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo
{
    class AddEnumerationCommand : CollectionCommand
    {
        private readonly IEnumeration _enumeration;
        public AddEnumerationCommand(
            IPackage package,
            IEnumeration enumeration,
            int index = -1)
            : base(package, index)
        {
            _enumeration = enumeration;
        }

        public override void Redo()
        {
            ((Package)Element).AddEnumeration(_enumeration, Index);
            base.Redo();
        }

        public override void Undo()
        {
            ((Package)Element).RemoveEnumeration(_enumeration);
            base.Undo();
        }
    }
}
