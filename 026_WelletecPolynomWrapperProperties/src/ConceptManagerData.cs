/*
 * Exposes a model object's two collection memberships, full-text sources and root concepts, as
 * typed C# properties. Each static role property resolves the runtime class of this type and picks
 * a member by its position in AllMembers. Each instance property passes that role to
 * GetMemberValue and casts the result to a typed collection. Neither collection has a setter, so
 * callers only get the collection object back.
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
	/// представляет данные для прокси IConceptManagerData
	/// </summary>
	[IsSingleton]
	public class ConceptManagerData : CoreObject, IConceptManagerData
	{
		/// <summary>
		/// Passes every argument to CoreObject unchanged; unless told otherwise the object is
		/// persistent and in the Actual state.
		/// </summary>
		protected ConceptManagerData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Actual) : base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Класс IConceptManagerData
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// Resolved from the CLR type on every call with no caching here, so each role lookup
			// below repeats this resolution.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ConceptManagerData));
		}
		/// <summary>
		/// Членство Full text sources
		/// </summary>
		public static IRunTimeRole RoleFullTextSources
		{
			get
			{
				// Index 0 must stay the full-text sources role in the model's member order; if the
				// members are reordered, this cast either throws InvalidCastException or silently
				// returns another role.
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
			}
		}
		/// <summary>
		/// Членство Root concepts
		/// </summary>
		public static IRunTimeRole RoleRootConcepts
		{
			get
			{
				return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
			}
		}
		/// <summary>
		/// Членство Full text sources
		/// Метаатрибут данных IConceptManagerData
		/// </summary>
		public ICoreObjectWrapperCollection<IContractPropertySourceData> FullTextSources
		{
			// The cast assumes the member value is a collection of source data; any other runtime
			// type throws InvalidCastException.
			get { return (ICoreObjectWrapperCollection<IContractPropertySourceData>)(GetMemberValue(RoleFullTextSources)); }
		}
		/// <summary>
		/// Членство Root concepts
		/// Метаатрибут данных IConceptManagerData
		/// </summary>
		public ICoreObjectWrapperCollection<IConceptData> RootConcepts
		{
			get { return (ICoreObjectWrapperCollection<IConceptData>)(GetMemberValue(RoleRootConcepts)); }
		}
	}
}
