/*
 * Records, for one end of an association that has an association class, the source and target
 * classifiers and ends, the association class, and the end of the auto association that leads to
 * it. It registers itself with the factory when constructed, and Create does nothing. Prepare
 * fills every property from the owning end, so it must run only after both ends of the association
 * have been prepared.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
	internal class RunTimeAssociationClassInfo : RunTimeElement, IRunTimeAssociationClassInfo
	{
		public RunTimeAssociationClassInfo(IRunTimeAssociationEnd owner) : base(owner)
		{
			RunTimeModelManagerFactory.SetRunTimeAssociationClassInfo(Id, this);
		}

		public new IRunTimeAssociationEnd Owner => (IRunTimeAssociationEnd)base.Owner;
		public IRunTimeAssociation Association => Owner.Association;
		public IRunTimeClassifier? Source { get; private set; }
		public IRunTimeClassifier? Target { get; private set; }
		public IRunTimeClass? AssociationClass { get; private set; }
		public IRunTimeAssociationEnd? TargetEnd { get; private set; }
		public IRunTimeAssociationEnd? AssociationClassEnd { get; private set; }
		public IRunTimeAssociationEnd? SourceEnd { get; private set; }

		internal void Create(RunTimeModelManager manager)
		{
		}

		internal void Prepare(RunTimeModelManager manager)
		{
			SourceEnd = Owner;
			Source = SourceEnd.Classifier;
			TargetEnd = SourceEnd.OtherEnd;
			Target = TargetEnd.Classifier;
			AssociationClass = SourceEnd.Association.AssociationClass;
			AssociationClassEnd = GetAutoAssociation((RunTimeAssociation)Owner.Association);
		}

		/// <summary>
		/// When the target end is end A, this returns end A of AssociationAToC; otherwise it
		/// returns end A of AssociationBToC. Both auto associations must already exist.
		/// </summary>
		private IRunTimeAssociationEnd? GetAutoAssociation(RunTimeAssociation association)
		{
			if (association.EndA == TargetEnd)
				return association.AssociationAToC!.EndA;
			return association.AssociationBToC!.EndA;
		}
	}
}
