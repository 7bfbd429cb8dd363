/*
 * Wraps a runtime-model object of the LinkDefinitionEndScopeData class, exposing two roles and an
 * options attribute as typed properties. Static descriptors select each member by its position in
 * the classifier's AllMembers list, and instance properties hand them to the inherited
 * GetMemberValue or SetMemberValue. The options value is stored as an int and converted through
 * uint on each read and write.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
	using Welletec.Polynom.Engine.Core.Entity;
	using Welletec.Polynom.Engine.Core.Entity.Object;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Common.Identificable;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.Runtimemodel.Classes;

	public class LinkDefinitionEndScopeData : CoreObject, ILinkDefinitionEndScopeData
	{
		/// <summary>
		/// Forwards every argument unchanged to CoreObject; omitted ones default to persistent
		/// storage and an undefined state.
		/// </summary>
		protected LinkDefinitionEndScopeData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Undefined) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public void Delete()
		{
			this.PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			return ((IRunTimeClass)(RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(LinkDefinitionEndScopeData))));
		}

		public static IRunTimeRole RoleLinkDefinitionEnds
		{
			get
			{
				// Positions 0 to 2 must match the classifier's member order; here the roles
				// precede the attribute.
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[0]));
			}
		}

		public static IRunTimeRole RoleScopes
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[1]));
			}
		}

		public static IRunTimeAttribute AttributeOptions
		{
			get
			{
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[2]));
			}
		}

		public LinkDefinitionEndScopeOptions Options
		{
			get
			{
				// Reads the stored int, reinterprets it as uint, then converts to the enum; for
				// example a stored -2147483648 becomes 2147483648 before the enum cast.
				return ((LinkDefinitionEndScopeOptions)((uint)((int)(GetMemberValue(AttributeOptions)))));
			}

			set
			{
				// The unchecked cast lets flag values above int.MaxValue wrap to a negative int
				// for storage instead of throwing.
				SetMemberValue(AttributeOptions, unchecked((int)((uint)(value))));
			}
		}

		public ILinkDefinitionEndData LinkDefinitionEnds
		{
			get
			{
				// Although named in the plural, both roles are read and written as a single
				// object, not a collection.
				return ((ILinkDefinitionEndData)(GetMemberValue(RoleLinkDefinitionEnds)));
			}

			set
			{
				SetMemberValue(RoleLinkDefinitionEnds, value);
			}
		}

		public IScopeData Scopes
		{
			get
			{
				return ((IScopeData)(GetMemberValue(RoleScopes)));
			}

			set
			{
				SetMemberValue(RoleScopes, value);
			}
		}
	}
}
