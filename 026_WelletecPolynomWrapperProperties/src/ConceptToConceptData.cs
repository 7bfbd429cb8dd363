/*
 * Represents one link between two concepts, holding a single reference to a sub concept and one to
 * a super concept, each readable and writable as a typed property. Static role properties resolve
 * the runtime class of this type and select members 0 and 1 from AllMembers. The instance
 * accessors hand those roles to GetMemberValue and SetMemberValue. Delete removes the link object
 * through the inherited PrivateDelete.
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
	/// представляет данные для прокси IConceptToConceptData
	/// </summary>
	public class ConceptToConceptData : CoreObject, IConceptToConceptData
	{
		protected ConceptToConceptData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Actual) : base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Makes the inherited PrivateDelete available as a public operation on this link object.
		/// </summary>
		public void Delete()
		{
			PrivateDelete();
		}
		/// <summary>
		/// Класс IConceptToConceptData
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ConceptToConceptData));
		}
		/// <summary>
		/// Членство All sub concepts
		/// </summary>
		public static IRunTimeRole RoleAllSubConcepts
		{
			get
			{
				// Position 0 is taken as the sub-concept role and position 1 below as the
				// super-concept role; both indexes must follow the model's member order.
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
			}
		}
		/// <summary>
		/// Членство All super concepts
		/// </summary>
		public static IRunTimeRole RoleAllSuperConcepts
		{
			get
			{
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
			}
		}
		/// <summary>
		/// Членство All sub concepts
		/// Метаатрибут данных IConceptToConceptData
		/// </summary>
		public IConceptData AllSubConcepts
		{
			// A null member value casts to null; any other value that is not an IConceptData
			// throws InvalidCastException.
			get { return (IConceptData)(GetMemberValue(RoleAllSubConcepts)); }
			// Writes through the same index-resolved role that the getter reads, so getter and
			// setter stay paired if the index ever changes.
			set { SetMemberValue(RoleAllSubConcepts, value); }
		}
		/// <summary>
		/// Членство All super concepts
		/// Метаатрибут данных IConceptToConceptData
		/// </summary>
		public IConceptData AllSuperConcepts
		{
			get { return (IConceptData)(GetMemberValue(RoleAllSuperConcepts)); }
			set { SetMemberValue(RoleAllSuperConcepts, value); }
		}
	}
}
