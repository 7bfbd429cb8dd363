/*
 * A property owned by an association end: Owner is narrowed to IAssociationEnd, and deletion is
 * handed to that end's DeleteQualifier.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    [Smobj("em4RS", "Qualifier")]
    class Qualifier : Property, IQualifier
    {
        [Smprop("emuab", "Owner")]
        public new IAssociationEnd Owner
        {
            // A non-null owner that is not an IAssociationEnd throws on this cast.
            get { return (IAssociationEnd)base.Owner!; }
            set { base.Owner = value; }
        }

        public Qualifier(IModel model, Guid id, String name)
            : base(model, id, name, ElementKind.None)
        {
        }

        [Smcommand("em4S0", "DeleteQualifier")]
        public override void Delete()
        {
            this.Owner.DeleteQualifier(this);
        }
    }
}
