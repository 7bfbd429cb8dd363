/*
 * Abstract core object for a row property definition item whose only modelled member is a Guid
 * identifier, found at position 0 of the classifier's AllMembers and read and written through the
 * generic member value calls; it also exposes a public Delete that forwards to the inherited
 * PrivateDelete.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;



namespace Welletec.Polynom.Wrapper.Properties 
{
	public abstract class RowPropertyDefinitionItemData : CoreObject, IRowPropertyDefinitionItemData
	{
		protected RowPropertyDefinitionItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Alive) 
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Public entry point to removal; all behaviour comes from the inherited PrivateDelete.
		/// </summary>
		public void Delete()
		{
			PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			// Resolved for the abstract type itself, so member positions here follow this class's
			// classifier.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RowPropertyDefinitionItemData));
		}

		/// <summary>
		/// Идентификатор
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{ 
			get 
			{
				return (IRunTimeAttribute)RowPropertyDefinitionItemData.RunTimeClass().AllMembers[0];
			}
		}

		/// <summary>
		/// Идентификатор
		/// </summary>
		public Guid Id
		{
			get
			{
				// Unboxes straight to Guid, so a null or differently typed stored value throws
				// instead of yielding Guid.Empty.
				return (Guid)GetMemberValue(AttributeId);
			}
			set
			{
				SetMemberValue(AttributeId, value);
			}
		}
	}
}
