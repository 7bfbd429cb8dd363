/*
 * Supplies runtime-model descriptors for the LinkDefGroupData class, which builds on
 * DefinitionGroupData. Each static property returns the attribute or role at a fixed position in
 * the classifier's AllMembers list, and the classifier is fetched from RunTimeModelManagerFactory
 * again on every call. The three attributes take positions 0 to 2 and the ten roles positions 3 to
 * 12. No typed instance accessors are declared here.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
	using Welletec.Polynom.Wrapper.Common;
	using Welletec.Polynom.Engine.Core.Entity;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Common.Identificable;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.Runtimemodel.Classes;

	public class LinkDefGroupData : DefinitionGroupData, ILinkDefGroupData
	{
		/// <summary>
		/// Passes all arguments through to DefinitionGroupData; omitted ones default to persistent
		/// storage and an undefined state.
		/// </summary>
		protected LinkDefGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Undefined) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public static IRunTimeClass RunTimeClass()
		{
			return ((IRunTimeClass)(RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(LinkDefGroupData))));
		}

		public static IRunTimeAttribute AttributeDescription
		{
			get
			{
				// Description sits before Name and Id here, so these positions differ from
				// LinkDefCatalogData, where Name is at 0 and Id at 1.
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[0]));
			}
		}

		public static IRunTimeAttribute AttributeName
		{
			get
			{
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[1]));
			}
		}

		public static IRunTimeAttribute AttributeId
		{
			get
			{
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[2]));
			}
		}

		public static IRunTimeRole RoleChildNodes
		{
			get
			{
				// Each role getter casts to IRunTimeRole; if the member at that position is an
				// attribute, the cast fails at runtime.
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[3]));
			}
		}

		public static IRunTimeRole RoleParentNode
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[4]));
			}
		}

		public static IRunTimeRole RoleWhereRootNode
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[5]));
			}
		}

		public static IRunTimeRole RoleAllParentNodes
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[6]));
			}
		}

		public static IRunTimeRole RoleAllChildNodes
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[7]));
			}
		}

		/// <summary>
		/// A separate member from RoleAllChildNodes at position 7; the two are distinct entries in
		/// AllMembers despite the similar names.
		/// </summary>
		public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[8]));
			}
		}

		public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[9]));
			}
		}

		public static IRunTimeRole RoleCatalog
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[10]));
			}
		}

		public static IRunTimeRole RoleSerialNumbers
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[11]));
			}
		}

		public static IRunTimeRole RoleDefinitions
		{
			get
			{
				// Highest position used here, so the classifier must list at least 13 members for
				// every descriptor to resolve.
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[12]));
			}
		}
	}
}
