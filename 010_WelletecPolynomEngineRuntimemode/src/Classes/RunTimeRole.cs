/*
 * Represents one end of an association as a member of a runtime classifier, and passes
 * multiplicity, navigability, ordering and composition through to the runtime association end it
 * resolves. Setup takes two steps after construction. Prepare looks up the inherited-from
 * classifier, and PostPrepare finds the association end and derives IsCorrelates.
 */
using System;

using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    internal class RunTimeRole : RunTimeClassifierMember, IRunTimeRole
    {
        public RunTimeRole(IRunTimeClassifier owner, IAssociationEnd source)
            : base(owner, source)
        {
        }

        public IRunTimeAssociationEnd AssociationEnd { get; private set; }

        public bool IsCorrelates { get; private set; }

        /// <summary>
        /// These delegating properties throw NullReferenceException until PostPrepare has set
        /// AssociationEnd.
        /// </summary>
        public MultiplicityKind Kind => AssociationEnd.Kind;

        public IRunTimeClassifier Classifier => AssociationEnd.Classifier;

        public IRunTimeAssociation Association => AssociationEnd.Association;

        public IRunTimeAssociationClassInfo AssociationClassInfo => AssociationEnd.AssociationClassInfo;

        public bool IsNavigable => AssociationEnd.IsNavigable;

        public bool IsMultiple => AssociationEnd.IsMultiple;

        public bool IsOrdered => AssociationEnd.IsOrdered;

        public bool IsComposite => AssociationEnd.IsComposite;

        public IRunTimeClassifier InheritsFrom { get; private set; }

        internal void Prepare(RunTimeModelManager manager, IClassifier classifier)
        {
            InheritsFrom = manager.GetClassifier(classifier.Id);
        }

        internal void PostPrepare(RunTimeModelManager manager, IAssociationEnd source)
        {
            var association = manager.GetAssociation(source.Owner.Id);
            // Takes EndA when its id matches the source end, otherwise EndB without checking its
            // id.
            AssociationEnd = association.EndA.Id == source.Id ? association.EndA : association.EndB;
            if (AssociationEnd == null)
                throw new ArgumentException("AssociationEnd");
            // True for a multiple end whose opposite end is single and has the same classifier, as
            // in a self-referencing one-to-many association.
            IsCorrelates = IsMultiple && !AssociationEnd.OtherEnd.IsMultiple && Classifier == AssociationEnd.OtherEnd.Classifier;
        }

        public override string ToString()
        {
            // Formats as owner name and role name, e.g. "Order.Items".
            return $"{Owner.Name}.{Name}";
        }
    }
}
