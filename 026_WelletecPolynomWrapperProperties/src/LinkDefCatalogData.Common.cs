/*
 * Supplies runtime-model descriptors for the LinkDefCatalogData class, which builds on
 * DefinitionCatalogData. Each static property returns the attribute or role at a fixed position in
 * the classifier's AllMembers list, looking the classifier up again on each call. No typed
 * instance accessors are declared here, only these descriptors.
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

	public class LinkDefCatalogData : DefinitionCatalogData, ILinkDefCatalogData
	{
		/// <summary>
		/// Passes all arguments through to DefinitionCatalogData; defaults are persistent storage
		/// and an undefined state.
		/// </summary>
		protected LinkDefCatalogData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Undefined) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public static IRunTimeClass RunTimeClass()
		{
			return ((IRunTimeClass)(RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(LinkDefCatalogData))));
		}

		public static IRunTimeAttribute AttributeName
		{
			get
			{
				// Positions 0 to 4 must match the classifier's member order; reordering the model
				// shifts every descriptor.
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[0]));
			}
		}

		public static IRunTimeAttribute AttributeId
		{
			get
			{
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[1]));
			}
		}

		public static IRunTimeRole RoleRootNodes
		{
			get
			{
				// Roles come after the two attributes, at positions 2 to 4.
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[2]));
			}
		}

		public static IRunTimeRole RoleAllCatalogNodes
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[3]));
			}
		}

		public static IRunTimeRole RoleSerialNumbers
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[4]));
			}
		}
	}
}
