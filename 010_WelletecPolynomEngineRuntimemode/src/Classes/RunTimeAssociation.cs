/*
 * Builds the runtime form of a metamodel association in two phases. Create makes both ends and,
 * when the source has an association class, asks the manager for two auto associations (AutoA and
 * AutoB) that link each side to that class and have this association as their parent. Prepare then
 * resolves the association class and the persistent name, runs Prepare on both ends before
 * PostPrepare on either, derives the transient and derived flags from the ends, and finally
 * prepares the two auto associations. Each instance registers itself with the factory under its Id
 * as soon as it is constructed.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
	internal class RunTimeAssociation : RunTimeElement, IRunTimeAssociation
	{
		/// <summary>
		/// Assigned only in Create, so EndA and EndB return null until Create has run.
		/// </summary>
		private RunTimeAssociationEnd _endA = null!;
		private RunTimeAssociationEnd _endB = null!;

		public RunTimeAssociation(IRunTimePackage package, IRunTimeAssociation parentAssociation, RunTimeAssociationType type, IAssociation source) : 
			base(package, source)
		{
			// Registration happens in the constructor, so this association can be looked up by Id
			// before Create or Prepare have run.
			RunTimeModelManagerFactory.SetRunTimeAssociation(Id, this);
			ParentAssociation = parentAssociation;
			Type = type;
		}

		public RunTimeAssociationType Type { get; set; }
		public new IRunTimePackage? Owner => (IRunTimePackage?)base.Owner;
		public IRunTimeAssociationEnd EndA => _endA;
		public IRunTimeAssociationEnd EndB => _endB;
		public string? PersistentName { get; private set; }
		public IRunTimeClass? AssociationClass { get; private set; }
		public IRunTimeAssociation? ParentAssociation { get; }
		public bool IsDerived { get; private set; }
		public bool IsTransient { get; private set; }
		public IRunTimeAssociation? AssociationAToC { get; set; }
		public IRunTimeAssociation? AssociationBToC { get; set; }

		internal void Create(RunTimeModelManager manager, IAssociation source)
		{
			// For an auto association, end A inherits from the parent's end on the same side:
			// AutoA uses the parent's EndA and AutoB uses the parent's EndB. End B never gets a
			// parent end, and a Normal association gives neither end one.
			IRunTimeAssociationEnd? baseEnd = null;
			if (ParentAssociation is not null)
			{
				switch (Type)
				{
					case RunTimeAssociationType.AutoA:
						baseEnd = ParentAssociation.EndA;
						break;
					case RunTimeAssociationType.AutoB:
						baseEnd = ParentAssociation.EndB;
						break;
				}
			}

			_endA = new RunTimeAssociationEnd(this, baseEnd, source.EndA());
			_endB = new RunTimeAssociationEnd(this, null, source.EndB());

			if (Type is RunTimeAssociationType.AutoA or RunTimeAssociationType.AutoB)
			{
				// Auto ends carry names derived from the model, so EndNameTrim is applied to both
				// of them using the model's name.
				_endA.Name = UmlModelExtension.EndNameTrim(_endA.Name, source.Model.Name);
				_endB.Name = UmlModelExtension.EndNameTrim(_endB.Name, source.Model.Name);
			}

			// With no association class, no auto associations are created, and AssociationAToC and
			// AssociationBToC stay null.
			if (source.Class is null)
				return;

			AssociationAToC = (RunTimeAssociation)manager.EnsureAssociation(Owner, this, RunTimeAssociationType.AutoA, source.AutoA);
			AssociationBToC = (RunTimeAssociation)manager.EnsureAssociation(Owner, this, RunTimeAssociationType.AutoB, source.AutoB);
		}

		internal void Prepare(RunTimeModelManager manager, IAssociation source)
		{
			AssociationClass = GetAssociationClass(manager, source);
			PersistentName = GetPersistentName(source);

			// Both ends run Prepare before either runs PostPrepare, because PostPrepare builds
			// class info that reads the other end's OtherEnd and Classifier, and those are set
			// only in Prepare.
			_endA.Prepare(manager, source.EndA());
			_endB.Prepare(manager, source.EndB());

			_endA.PostPrepare(manager, source.EndA());
			_endB.PostPrepare(manager, source.EndB());

			// Reads each end's Classifier, so it must come after the end Prepare calls above.
			IsTransient = _endA.Classifier.IsTransient || _endB.Classifier.IsTransient;
			IsDerived = _endA.IsDerived || _endB.IsDerived;

			// The auto associations are prepared only after this association's ends have gone
			// through PostPrepare. Their own ends look up the class info of this association's
			// ends, so that class info has to exist first.
			if (AssociationClass is null)
				return;

			((RunTimeAssociation?)AssociationAToC)!.Prepare(manager, source.AutoA);
			((RunTimeAssociation?)AssociationBToC)!.Prepare(manager, source.AutoB);
		}

		/// <summary>
		/// Uses the stereotype name with the "AS_" prefix, with quotes removed and upper-cased. If
		/// that is empty, it falls back to "AS_" plus the first 8 hex digits of each end's Id. For
		/// example, Ids starting 1a2b3c4d and 5e6f7a8b give "AS_1A2B3C4D5E6F7A8B".
		/// </summary>
		private static string GetPersistentName(IAssociation source)
		{
			string persistentName = source.GetPersistentName("AS_").Replace("\"", "").ToUpper();
			if (!string.IsNullOrEmpty(persistentName))
				return persistentName;

			string endAId = source.EndA().Id.ToString("N").Substring(0, 8).ToUpper();
			string endBId = source.EndB().Id.ToString("N").Substring(0, 8).ToUpper();

			persistentName = "AS_" + endAId + endBId;

			return persistentName;
		}

		/// <summary>
		/// Resolves the association class through the package that owns it. Returns null when the
		/// source has no class, and throws ArgumentException when the owner package is not
		/// registered.
		/// </summary>
		private IRunTimeClass? GetAssociationClass(RunTimeModelManager manager, IAssociation source)
		{
			if (source.Class is not null)
				if (RunTimeModelManager.TryGetPackage(source.Class.Owner.Id, out var package))
					return manager.EnsureClass(package!, source.Class);
				else
					throw new ArgumentException(nameof(source.Class));

			return null;
		}
	}
}
