/*
 * Models a realization that ties a realized contract to a realizer owner. It also carries an
 * Options flag value and two self-referencing collections of cloned and origin implementations,
 * whose pairings are held as separate IConceptClonedImplData link objects. Seven static properties
 * resolve members of this type's runtime class by fixed AllMembers position, and the instance
 * accessors read and write values through them. For each self-referencing collection, Ensure, Get
 * and Remove helpers find the link object for a given partner realization, and Remove deletes that
 * link.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Properties;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm;
using Model = Welletec.Polynom.Wrapper.Properties;
#nullable enable
namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// представляет данные для прокси IContractRealizationData
	/// </summary>
	public class ContractRealizationData : CoreObject, IContractRealizationData
	{
		// Model member names, for rules set by member name.
		public const string ContractRealizerRTEName = "ContractRealizer";
		public const string OptionsRTEName = "Options";
		public const string RealizedContractRTEName = "RealizedContract";

		protected ContractRealizationData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Actual) : base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Makes the inherited PrivateDelete public for this realization object.
		/// </summary>
		public void Delete()
		{
			PrivateDelete();
		}
		/// <summary>
		/// Класс IContractRealizationData
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ContractRealizationData));
		}
		/// <summary>
		/// Членство Realized contract
		/// </summary>
		public static IRunTimeRole RoleRealizedContract
		{
			get
			{
				// Members are taken by position: 0 is the realized contract, 1 the contract
				// realizer, 2 the Options attribute, and 3 to 6 the clone roles and their link
				// collections. The model's member order must match this table, or the casts fail
				// or return the wrong member.
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
			}
		}
		/// <summary>
		/// Членство Contract realizer
		/// </summary>
		public static IRunTimeRole RoleContractRealizer
		{
			get
			{
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
			}
		}
		/// <summary>
		/// Атрибут Options
		/// </summary>
		public static IRunTimeAttribute AttributeOptions
		{
			get
			{
				// Attributes and roles share one AllMembers list, so index 2 is cast to
				// IRunTimeAttribute rather than IRunTimeRole.
				return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
			}
		}
		/// <summary>
		/// Членство Cloned impl
		/// </summary>
		public static IRunTimeRole RoleClonedImpl
		{
			get
			{
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
			}
		}
		/// <summary>
		/// Членство Origin impl
		/// </summary>
		public static IRunTimeRole RoleOriginImpl
		{
			get
			{
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
			}
		}
		/// <summary>
		/// Членство Concept cloned impl data_origin impl
		/// </summary>
		public static IRunTimeRole RoleConceptClonedImplData_OriginImpl
		{
			get
			{
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
			}
		}
		/// <summary>
		/// Членство Concept cloned impl data_cloned impl
		/// </summary>
		public static IRunTimeRole RoleConceptClonedImplData_ClonedImpl
		{
			get
			{
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
			}
		}
		/// <summary>
		/// Атрибут Options
		/// Метаатрибут данных IConceptImplementationOptions
		/// </summary>
		public ConceptImplementationOptions Options
		{
			// The stored value is unboxed as int, so it must be a boxed int exactly. It is then
			// reinterpreted as uint before the enum cast; for example, a stored -1 becomes
			// 4294967295 (all bits set) in an unchecked context.
			get { return (ConceptImplementationOptions)(uint)(int)GetMemberValue(AttributeOptions); }
			// This reverses the getter: a flag value with the top bit set, such as 0x80000000, is
			// stored as the int -2147483648, so a round trip keeps every bit.
			set { SetMemberValue(AttributeOptions, (int)(uint)value); }
		}
		/// <summary>
		/// Членство IContractRealizationData.Cloned impl
		/// Метаатрибут данных IContractRealizationData
		/// </summary>
		public ICoreObjectWrapperCollection<IContractRealizationData> ClonedImpl
		{
			get { return (ICoreObjectWrapperCollection<IContractRealizationData>)(GetMemberValue(RoleClonedImpl)); }
		}
		public IConceptClonedImplData EnsureRoleClonedImpl(IContractRealizationData obj)
		{
			// Returns whatever EnsureByRole yields for this object and obj under the cloned-impl
			// role, cast to the link type rather than the partner type.
			return (IConceptClonedImplData)EnsureByRole(RoleClonedImpl, obj);
		}
		public IConceptClonedImplData GetRoleClonedImpl(IContractRealizationData obj)
		{
			return (IConceptClonedImplData)GetByRole(RoleClonedImpl, obj);
		}
		public bool RemoveRoleClonedImpl(IContractRealizationData obj)
		{
			// Looks up the link first, so asking to remove a partner that is not linked returns
			// false instead of deleting anything.
			IConceptClonedImplData link = GetRoleClonedImpl(obj);
			if (link == null)
				return false;
			((ICoreObject)link).PrivateDelete();
			return true;
		}
		/// <summary>
		/// Членство Concept cloned impl data_cloned impl
		/// Метаатрибут данных IContractRealizationData
		/// </summary>
		public ICoreObjectWrapperCollection<IConceptClonedImplData> ConceptClonedImplData_ClonedImpl
		{
			// Yields the link objects themselves, whereas ClonedImpl yields the partner
			// realizations.
			get { return (ICoreObjectWrapperCollection<IConceptClonedImplData>)(GetMemberValue(RoleConceptClonedImplData_ClonedImpl)); }
		}
		/// <summary>
		/// Членство Concept cloned impl data_origin impl
		/// Метаатрибут данных IContractRealizationData
		/// </summary>
		public ICoreObjectWrapperCollection<IConceptClonedImplData> ConceptClonedImplData_OriginImpl
		{
			// Same link type as the collection above, reached through the origin-side role at
			// index 5.
			get { return (ICoreObjectWrapperCollection<IConceptClonedImplData>)(GetMemberValue(RoleConceptClonedImplData_OriginImpl)); }
		}
		/// <summary>
		/// Членство Contract realizer
		/// Метаатрибут данных IContractRealizationData
		/// </summary>
		public IPropertyValueOwnerData ContractRealizer
		{
			get { return (IPropertyValueOwnerData)(GetMemberValue(RoleContractRealizer)); }
			// Single-valued role: the setter replaces the realizer reference through
			// SetMemberValue.
			set { SetMemberValue(RoleContractRealizer, value); }
		}
		/// <summary>
		/// Членство IContractRealizationData.Origin impl
		/// Метаатрибут данных IContractRealizationData
		/// </summary>
		public ICoreObjectWrapperCollection<IContractRealizationData> OriginImpl
		{
			get { return (ICoreObjectWrapperCollection<IContractRealizationData>)(GetMemberValue(RoleOriginImpl)); }
		}
		public IConceptClonedImplData EnsureRoleOriginImpl(IContractRealizationData obj)
		{
			// Same pattern as the cloned-impl helpers, but keyed on RoleOriginImpl, with obj on
			// the origin side of the pairing.
			return (IConceptClonedImplData)EnsureByRole(RoleOriginImpl, obj);
		}
		public IConceptClonedImplData GetRoleOriginImpl(IContractRealizationData obj)
		{
			return (IConceptClonedImplData)GetByRole(RoleOriginImpl, obj);
		}
		/// <summary>
		/// Same contract as RemoveRoleClonedImpl: returns false when no origin link exists for obj,
		/// and otherwise deletes that link object and returns true.
		/// </summary>
		public bool RemoveRoleOriginImpl(IContractRealizationData obj)
		{
			IConceptClonedImplData link = GetRoleOriginImpl(obj);
			if (link == null)
				return false;
			((ICoreObject)link).PrivateDelete();
			return true;
		}
		/// <summary>
		/// Членство IContractRealizationData.Realized contract
		/// Метаатрибут данных IContractRealizationData
		/// </summary>
		public IContractData RealizedContract
		{
			get { return (IContractData)(GetMemberValue(RoleRealizedContract)); }
			// The getter casts to IContractData, so a member value of another type throws
			// InvalidCastException, while null passes through as null.
			set { SetMemberValue(RoleRealizedContract, value); }
		}
	}
}
