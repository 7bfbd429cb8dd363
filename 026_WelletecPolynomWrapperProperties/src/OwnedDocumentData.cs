/*
 * OwnedDocumentData wraps a runtime-model object with two single-valued roles, DocumentOwner and
 * Document, read and written through the base CoreObject's GetMemberValue and SetMemberValue. Each
 * role accessor looks up this class's runtime classifier and takes a member by its fixed position
 * in AllMembers, so those positions must follow the model's member order. It has no attributes of
 * its own and no Ensure, Get or Remove link methods.
 */
#region Using

using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;


#endregion
namespace Welletec.Polynom.Wrapper.Properties
{
#pragma warning disable CS1591
	public class OwnedDocumentData : CoreObject, IOwnedDocumentData
	{
		#region Constructor

		/// <summary>
		/// Protected, so outside code cannot construct this type with new. Defaults are the Persistent
		/// storage type and the Original state.
		/// </summary>
		protected OwnedDocumentData(ICoreObjectManager objectManager,
			IRunTimeClass cls,
			CoreObjectIdentifier identifier,
			CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
			ObjectState state = ObjectState.Original)
			: base (objectManager, cls, identifier, storageType, state)
		{
		}

		#endregion

		#region Delete

		public void Delete()
		{
			this.PrivateDelete();
		}

		#endregion

		#region RunTimeClass

		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(OwnedDocumentData));
		}

		#endregion

		#region RTR_Document

		public static IRunTimeRole RoleDocument
		{
			get
			{
				// Position 1, while DocumentOwner is position 0, which differs from the order of
				// the regions here. Swapping the indices would bind each property to the other
				// role.
				return (IRunTimeRole)RunTimeClass().AllMembers[1];
			}
		}

		public IDocumentData Document
		{
			get
			{
				return (IDocumentData)this.GetMemberValue(RoleDocument);
			}
			set
			{
				this.SetMemberValue(RoleDocument, value);
			}
		}

		#endregion
		#region RTR_DocumentOwner

		public static IRunTimeRole RoleDocumentOwner
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[0];
			}
		}

		public IDocumentOwnerData DocumentOwner
		{
			get
			{
				return (IDocumentOwnerData)this.GetMemberValue(RoleDocumentOwner);
			}
			set
			{
				this.SetMemberValue(RoleDocumentOwner, value);
			}
		}

		#endregion

	}
#pragma warning restore CS1591
}
