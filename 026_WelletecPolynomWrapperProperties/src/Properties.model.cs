/*
 * Keeps one structure item's source-link rights in the access control manager in step with its
 * concept security settings. It also declares the model class hooks and the contract exceptions
 * used by the properties wrapper. LinkedElementSecurity builds a concept tree over the structure's
 * security concepts and caches the rights computed from it for each concept. It then pushes those
 * rights, plus any reference rights, to the access control manager. Every change notification
 * first removes the item's existing rights and the cache, then recomputes and reapplies them.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
	using System.Collections.Generic;
	using System.Linq;

	using Welletec.Polynom.Engine.Concurrency.Package;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;

	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
	using Welletec.Polynom.Wrapper.Security.Extensions.Model;

[IsModelClass]
	static public class ModelProperties
	{

		private static void DeployInner(ICoreObjectManager objectManager)
		{
		}

		public static void Deploy(ICoreObjectManager objectManager)
		{
			DeployInner(objectManager);
		}

		public static void OpenObjectSpace(ICoreObjectManager objectManager)
		{
		}
	}

	/// <summary>
	/// Owns the rights cache for one IStructureSecurity and is the only code here that writes that
	/// item's source-link rights.
	/// </summary>
	class LinkedElementSecurity : ILinkedElementSecurity
	{
		private readonly IPropertiesModelRegistry _registry;
		private readonly IStructureSecurity _security;
		/// <summary>
		/// Null means not yet computed; GetCalculatedConceptRights fills it and
		/// ClearCalculatedConceptRights resets it.
		/// </summary>
		private Dictionary<IConcept, List<IStructureConceptRight>> _calculatedConceptRights;

		internal LinkedElementSecurity(IStructureSecurity security, IPropertiesModelRegistry registry,
			IAccessControlManager accessControlManager)
		{
			_security = security;
			_registry = registry;
			AccessControlManager = accessControlManager;
		}
		private IAccessControlManager AccessControlManager { get; }

		/// <summary>
		/// Clearing must come first because ApplyConceptRights only sets rights; without the
		/// removal, a dropped right would stay in the manager and the cache would return the old
		/// result.
		/// </summary>
		public void AddedConceptRight()
		{
			ClearCalculatedConceptRights();
			ApplyConceptRights();
		}

		public void RemovedConceptRight()
		{
			ClearCalculatedConceptRights();
			ApplyConceptRights();
		}

		public void AddedReferenceRight()
		{
			ClearCalculatedConceptRights();
			ApplyConceptRights();
		}

		public void RemovedReferenceRight()
		{
			ClearCalculatedConceptRights();
			ApplyConceptRights();
		}

		public void RecalculateConceptRights()
		{
			ClearCalculatedConceptRights();
			ApplyConceptRights();
		}

		private IConceptSecurityTreeNode BuildConceptSecurityHierarchy()
		{
			// The root carries no concept; every configured security concept is inserted beneath
			// it.
			var root = new ConceptSecurityTreeNode(null);
			foreach (var securityItem in _security.SecurityConcepts)
				root.InsertInTree(securityItem.SecurityConcept);

			return root;
		}

		/// <summary>
		/// Rights are recalculated first; reference rights are layered on only when
		/// ReferenceSecurity is set.
		/// </summary>
		private void ApplyConceptRights()
		{
			Dictionary<IConcept, List<IStructureConceptRight>> rightsByConcept = GetCalculatedConceptRights();
			IModelCollection<IReferenceRight> referenceRights = _security.ReferenceSecurity?.Rights;
			foreach (var kvp in rightsByConcept)
			{
				IConcept concept = kvp.Key;

				// ToDictionary throws if two rights share a subject; the third Right argument is
				// always false here.
				Dictionary<ISecurityAccessSubject, Right> rights = kvp.Value.ToDictionary(
					right => right.Subject,
					right => new Right(right.Read, right.ReadWrite, false));

				// Reference-right subjects get read and read-write on every concept, replacing any
				// concept right for the same subject, so a subject with read-only on a concept
				// ends up with both granted.
				if (referenceRights != null)
				foreach (IReferenceRight referenceRight in referenceRights)
					rights[(ISecurityAccessSubject)referenceRight.Subject] = new Right(true, true, false);

				foreach (var subjRight in rights)
				{
					ISecurityAccessSubject subject = subjRight.Key;
					// Null or no-longer-alive subjects are skipped rather than passed to the
					// manager.
					if (subject != null && subject.IsAlive)
						AccessControlManager.SetSourceLinkRight(
							_registry.CatalogizationPackageRegistry.GetConceptTag(concept),
							subject,
							_security.StructureItem.Data,
							subjRight.Value);
				}
			}
		}

		private Dictionary<IConcept, List<IStructureConceptRight>> GetCalculatedConceptRights()
		{
			// Computed only on the first call after a clear; later calls reuse the cached
			// dictionary.
			if (_calculatedConceptRights == null)
			{
				_calculatedConceptRights = new Dictionary<IConcept, List<IStructureConceptRight>>();
				List<IStructureConceptSecurity> securityItems = new List<IStructureConceptSecurity>();
				securityItems.AddRange(_security.SecurityConcepts);

				IConceptSecurityTreeNode rootSecurityNode = BuildConceptSecurityHierarchy();
				_calculatedConceptRights = rootSecurityNode.CalculateRights(securityItems);
			}
			return _calculatedConceptRights;
		}

		private void ClearCalculatedConceptRights()
		{
			// Removes all source-link rights for the item's data, not just those for one concept.
			AccessControlManager.RemoveSourceLinkRights(_security.StructureItem.Data);
			_calculatedConceptRights = null;
		}
	}

	public class ContractException : WrappersException
	{
		public ContractException(string message, params object[] args) : base(message, args)
		{
		}
		/// <summary>
		/// The factories pass only the message, so no format arguments are supplied.
		/// </summary>
		internal static ContractException IllegalConfiguration(string message)
		{
			return new ContractException(message);
        }
		internal static ContractException PropertySourceHasValues(string message)
		{
			return new ContractException(message);
		}
		public class ConceptCuztomizingException : WrappersException
		{
			public ConceptCuztomizingException(string message, params object[] args) : base(message, args)
			{
			}
		}
	}
}
