/*
 * Represents one side of a runtime association. The constructor copies navigability, multiplicity,
 * ordering, derivation and composition from the metamodel end. Prepare, called by
 * RunTimeAssociation.Prepare, resolves the opposite end, looks up the classifier by Id, computes
 * the multiplicity kind, and reads the fetch-all stereotype and the persistent name. PostPrepare
 * runs only after both ends are prepared and attaches the association class info. Create is empty.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
	internal class RunTimeAssociationEnd : RunTimeElement, IRunTimeAssociationEnd
	{
		/// <summary>
		/// Set in Prepare by GetOtherEnd, so OtherEnd is null before then.
		/// </summary>
		private RunTimeAssociationEnd _otherEnd = null!;

		public RunTimeAssociationEnd(IRunTimeAssociation owner, IRunTimeAssociationEnd? parentAssociationEnd, IAssociationEnd source) : base(owner, source)
		{
			ParentAssociationEnd = parentAssociationEnd;
			IsNavigable = source.IsNavigable;
			IsMultiple = source.IsMultiple();
			IsOrdered = source.IsOrdered;
			// Taken from the owning metamodel association, so both ends of one association have
			// the same value.
			IsDerived = source.Owner.IsDerived;
			IsComposite = source.Aggregation == AggregationKind.Composite;
		}

		public string? PersistentName { get; set; }

		public new IRunTimeAssociation Owner => (IRunTimeAssociation)base.Owner;
		public IRunTimeClassifier Classifier { get; private set; } = null!;
		public IRunTimeAssociation Association => Owner;
		public IRunTimeAssociationEnd OtherEnd => _otherEnd;
		public IRunTimeAssociationEnd? ParentAssociationEnd { get; }
		public IRunTimeAssociationClassInfo? AssociationClassInfo { get; private set; }
		public MultiplicityKind Kind { get; private set; }
		public bool IsNavigable { get; }
		public bool IsMultiple { get; }
		public bool IsOrdered { get; }
		public bool IsComposite { get; }
		public bool IsDerived { get; }
		public bool IsFetchAll { get; private set; }

		internal void Create(RunTimeModelManager manager, IAssociationEnd source)
		{
		}

		internal void Prepare(RunTimeModelManager manager, IAssociationEnd source)
		{
			_otherEnd = GetOtherEnd();
			// Requires the source end to have a TypeClassifier that the manager already knows by
			// Id.
			Classifier = manager.GetClassifier(source.TypeClassifier!.Id);
			// GetKind reads this end's Classifier and the other end's IsMultiple, so it must
			// follow the two lines above.
			Kind = GetKind();
			IsFetchAll = source.GetStereoTypeInstance<IsFetchAll>() != null;
			PersistentName = GetPersistentName(source);
		}

		internal void PostPrepare(RunTimeModelManager manager, IAssociationEnd source)
		{
			AssociationClassInfo = GetAssociationClassInfos(manager);
		}

		private string GetPersistentName(IAssociationEnd source)
		{
			// Unlike the association's name, this has no prefix and no fallback, so an empty
			// stereotype name stays empty.
			return source.GetPersistentName(null).Replace("\"", "").ToUpper();
		}

		private RunTimeAssociationEnd GetOtherEnd()
		{
			return (RunTimeAssociationEnd)(Owner.EndA == this ? Owner.EndB : Owner.EndA);
		}

		private MultiplicityKind GetKind()
		{
			// Only end A of an auto association has a parent end. Such an end is
			// ToAssociationClass when its classifier is the parent's association class, and
			// ManyToOne otherwise, regardless of multiplicity.
			if (ParentAssociationEnd != null)
			{
				if (Association.ParentAssociation.AssociationClass != null)
					if (Association.ParentAssociation.AssociationClass.Id == this.Classifier.Id)
						return MultiplicityKind.ToAssociationClass;
				return MultiplicityKind.ManyToOne;
			}

			// Example: this end multiple and the other single gives OneToMany; both multiple gives
			// ManyToMany; neither multiple gives OneToOne; this end single and the other multiple
			// gives ManyToOne.
			if (this.IsMultiple)
			{
				if (!OtherEnd.IsMultiple)
					return MultiplicityKind.OneToMany;
				return MultiplicityKind.ManyToMany;
			}
			if (!OtherEnd.IsMultiple)
				return MultiplicityKind.OneToOne;
			return MultiplicityKind.ManyToOne;
		}

		private IRunTimeAssociationClassInfo? GetAssociationClassInfos(RunTimeModelManager manager)
		{
			var association = (RunTimeAssociation)Association;

			// A Normal association with a class creates and prepares its own class info. Auto
			// associations reuse the class info of the parent's end on the same side. Every other
			// case gets null.
			switch (association.Type)
			{
				case RunTimeAssociationType.Normal:
					if (Association.AssociationClass != null)
					{
						var classInfo = (RunTimeAssociationClassInfo)manager.EnsureAssociationClassInfos(this);
						classInfo.Prepare(manager);
						return classInfo;
					}
					break;
				case RunTimeAssociationType.AutoA:
					return manager.GetAssociationClassInfo(association.ParentAssociation!.EndA.Id);
				case RunTimeAssociationType.AutoB:
					return manager.GetAssociationClassInfo(association.ParentAssociation!.EndB.Id);
			}

			return null;
		}

		public override string ToString()
		{
			// Formats as "AssociationName.EndName".
			return $"{Owner.Name}.{Name}";
		}
	}
}
