/*
 * Answers security-tree questions for one wrapped structure right. It finds the parent right
 * through the right's security storage, collects same-subject rights on all descendant structure
 * items, picks the matching reference right, and refreshes the right's uniqueness hash. Lookups
 * match on the wrapped right's subject using Equals.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
	public class StructureRightStorableBehavior : IStructureRightStorableBehavior
	{
		private readonly IStructureRightStorable _structureRightStorable;

		public StructureRightStorableBehavior(IStructureRightStorable structureRightStorable)
		{
			_structureRightStorable = structureRightStorable;
		}

		/// <summary>
		/// Returns null instead of throwing when the wrapped right or its SecurityStorable is null.
		/// </summary>
		public IStructureRightStorable? GetParentRight()
		{
			return _structureRightStorable?.SecurityStorable?.GetParentRightByRight(_structureRightStorable);
		}

		public IList<IPublisher>? SubscribeParentRightInner()
		{
			return _structureRightStorable?.SecurityStorable?.SubscribeParentRightInnerBySecuritySubject(_structureRightStorable.Subject);
		}

		/// <summary>
		/// The walk starts below the security object that owns the wrapped right, so the wrapped
		/// right itself is not in the result.
		/// </summary>
		public IList<IStructureRightStorable> GetChildrenRights()
		{
			return GetChildrenRights(_structureRightStorable.SecurityStorable.SecurityObject);
		}

		public IReferenceRight GetReferenceRight(IReferenceSecurity referenceSecurity)
		{
			// Returns null when no reference right has the same subject.
			return referenceSecurity.Rights.FirstOrDefault(right => Equals(_structureRightStorable.Subject, right.Subject));
		}

		public void ResetUniqueColumnsHash()
		{
			// One calculation feeds both Hash and BigHash, so they always describe the same
			// subject and storage pair. The casts throw if either object is not an IModelObject.
			MultiColumnUniquenessHash multiColumnUniquenessHash = MultiColumnUniquenessHashCalculator.GetMultiColumnsUniquenessHash(new object[] { ((IModelObject)_structureRightStorable.Subject).Identifier, ((IModelObject)_structureRightStorable.SecurityStorable).Identifier });
			_structureRightStorable.Hash = multiColumnUniquenessHash.Hash;
			_structureRightStorable.BigHash = multiColumnUniquenessHash.BigHash;
		}

		public IModelObject GetSecurityObject()
		{
			return _structureRightStorable.SecurityStorable.SecurityObject;
		}

		private IList<IStructureRightStorable> GetChildrenRights(IStructureItemWithSecurity item)
		{
			var childrenRights = new List<IStructureRightStorable>();
			foreach (IStructureItemWithSecurity childrenItem in item.ChildrenSecuritableStructureItems)
			{
				// A child without a right for this subject is still searched, so deeper matches
				// are kept. Results come parent-first, depth-first.
				IStructureRightStorable? structureRightStorable = childrenItem.Security.RightsStorable.FirstOrDefault(structureRight => Equals(structureRight.Subject, _structureRightStorable.Subject));
				if (structureRightStorable != null)
				{
					childrenRights.Add(structureRightStorable);
				}
				IList<IStructureRightStorable> addedChildrenRights = GetChildrenRights(childrenItem);
				childrenRights.AddRange(addedChildrenRights);
			}
			return childrenRights;
		}
	}
}
