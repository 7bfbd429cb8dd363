/*
 * Holds one stored system patch record in the engine's object model: its description, name, id,
 * applied flag, date applied, date created and product version. Each typed property reads and
 * writes through the inherited GetMemberValue and SetMemberValue, keyed by an attribute descriptor
 * taken by position from the runtime class's AllMembers list. Positions 0 to 6 must match the
 * member order of the runtime class, or a property would read or write the wrong attribute. The
 * DataPatch model wrapper reads and writes these properties, and StorageModelRegistry creates
 * instances through the object manager.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using JetBrains.Annotations;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>
	/// Патч возможностей системы.
	/// </summary>
	[PublicAPI]
	public class DataPatchData : CoreObject, IDataPatchData
	{
		/// <summary>
		/// Protected, so instances come from the object manager (StorageModelRegistry calls
		/// Create&lt;DataPatchData&gt;); the storage type and Loaded state defaults pass straight
		/// through to CoreObject.
		/// </summary>
		protected DataPatchData(
			ICoreObjectManager objectManager,
			IRunTimeClass cls,
			Engine.Common.Identificable.CoreObjectIdentifier identifier,
			CoreObjectStorageType storageType = default,
			Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Loaded)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		public void Delete()
		{
			// Removal is left wholly to the inherited PrivateDelete.
			PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			// The classifier is looked up again on every call, and every Attribute… property calls
			// this, so no descriptor is kept on the instance.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DataPatchData));
		}

		/// <summary>
		/// Актрибут Описание.
		/// </summary>
		public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)RunTimeClass().AllMembers[0];

		/// <summary>
		/// Актрибут Имя.
		/// </summary>
		public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)RunTimeClass().AllMembers[1];

		/// <summary>
		/// Актрибут Id.
		/// </summary>
		public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)RunTimeClass().AllMembers[2];

		/// <summary>
		/// Актрибут Применен.
		/// </summary>
		public static IRunTimeAttribute AttributeApplied => (IRunTimeAttribute)RunTimeClass().AllMembers[3];

		/// <summary>
		/// Актрибут Дата применения.
		/// </summary>
		public static IRunTimeAttribute AttributeDateOfApplied => (IRunTimeAttribute)RunTimeClass().AllMembers[4];

		/// <summary>
		/// Актрибут Дата создания.
		/// </summary>
		public static IRunTimeAttribute AttributeDateOfCreation => (IRunTimeAttribute)RunTimeClass().AllMembers[5];

		/// <summary>
		/// Актрибут Версия продукта.
		/// </summary>
		public static IRunTimeAttribute AttributeProductVersion => (IRunTimeAttribute)RunTimeClass().AllMembers[6];

		public bool Applied
		{
			// The stored value is unboxed straight to bool, so a null value here throws instead of
			// reading as false.
			get => (bool)GetMemberValue(AttributeApplied);
			set => SetMemberValue(AttributeApplied, value);
		}

		public DateTime DateOfApplied
		{
			// Unboxed directly, so the attribute must hold a DateTime; StorageModelRegistry sets
			// DateOfCreation right after creation, and DataPatch.Apply sets DateOfApplied.
			get => (DateTime)GetMemberValue(AttributeDateOfApplied);
			set => SetMemberValue(AttributeDateOfApplied, value);
		}

		public DateTime DateOfCreation
		{
			get => (DateTime)GetMemberValue(AttributeDateOfCreation);
			set => SetMemberValue(AttributeDateOfCreation, value);
		}

		public string ProductVersion
		{
			get => (string)GetMemberValue(AttributeProductVersion);
			set => SetMemberValue(AttributeProductVersion, value);
		}

		public string Description
		{
			get => (string)GetMemberValue(AttributeDescription);
			set => SetMemberValue(AttributeDescription, value);
		}

		public string Name
		{
			get => (string)GetMemberValue(AttributeName);
			set => SetMemberValue(AttributeName, value);
		}

		public Guid Id
		{
			// StorageModelRegistry supplies this value as the "Id" constructor parameter when it
			// creates the object.
			get => (Guid)GetMemberValue(AttributeId);
			set => SetMemberValue(AttributeId, value);
		}
	}
}
