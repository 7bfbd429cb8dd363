/*
 * Undoable addition of a class to a package. Redo calls Package.AddClass with the stored Index
 * before the base Redo, and Undo removes the same class instance before the base Undo.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo
{
    class AddClassCommand : CollectionCommand
    {
        private readonly IClass _class;
        public AddClassCommand(IPackage package, IClass @class, int index = -1)
            : base(package, index)
        {
            _class = @class;
        }

        public override void Redo()
        {
            ((Package)Element).AddClass(_class, Index);
            base.Redo();
        }

        public override void Undo()
        {
            ((Package)Element).RemoveClass(_class);
            base.Undo();
        }
    }
}
