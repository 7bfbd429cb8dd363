/*
 * Describes the members of a session API object. The constructor registers one interface, seven
 * attributes and one operation. Its last step calls InternalConstructor, which registers
 * twenty-six more operations. Each Register call gets the property's own name through nameof, and
 * the handle it returns is stored in the property of that name, so other code reads each member's
 * metadata through a typed property. Three operations, CreateObject, CreateProtectedObject and
 * RunWideOperation, are flagged OperationOptions.Unsafe; every other operation here uses
 * OperationOptions.None.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class SessionMeta : ApiObjectMeta
{
	/// <summary>
	/// The constructor registers the interface first, then the attributes and
	/// LoadFullTextIndexAsync, and calls InternalConstructor last. Until that last call, every
	/// privately set operation property below is still null, so no earlier step in the constructor
	/// may read them.
	/// </summary>
	public SessionMeta(ObjectType objectType, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
		: base(objectType)
	{
		// The interface metadata is supplied by the caller rather than built here, so the same
		// IntfAbleToHaveIdMeta instance can be handed to several metas.
		this.RegisterInterface(intfAbleToHaveIdMeta);

		// IsExclusive, Objects, SecurityManager, Storage and FullTextIndex are registered with the
		// combined Attribute | Undefined member type, while IsActive and Language use Role.
		// Changing the flag passed here changes how that member is described in the registered
		// metadata.
		IsExclusive = RegisterAttributeMeta(nameof(IsExclusive), MemberTypes.Attribute | MemberTypes.Undefined);
		IsActive = RegisterAttributeMeta(nameof(IsActive), MemberTypes.Role);
		Objects = RegisterAttributeMeta(nameof(Objects), MemberTypes.Attribute | MemberTypes.Undefined);
		SecurityManager = RegisterAttributeMeta(nameof(SecurityManager), MemberTypes.Attribute | MemberTypes.Undefined);
		Storage = RegisterAttributeMeta(nameof(Storage), MemberTypes.Attribute | MemberTypes.Undefined);
		FullTextIndex = RegisterAttributeMeta(nameof(FullTextIndex), MemberTypes.Attribute | MemberTypes.Undefined);
		Language = RegisterAttributeMeta(nameof(Language), MemberTypes.Role);

		// This operation is registered in the constructor body itself, so its property can be
		// get-only. The operations in InternalConstructor are assigned from a separate method and
		// therefore need a private setter.
		LoadFullTextIndexAsync = RegisterOperationMeta(nameof(LoadFullTextIndexAsync), OperationOptions.None);

		InternalConstructor();
	}

	public AttributeMeta IsExclusive { get; }

	public AttributeMeta IsActive { get; }

	public AttributeMeta Objects { get; }

	public AttributeMeta SecurityManager { get; }

	public AttributeMeta Storage { get; }

	public AttributeMeta FullTextIndex { get; }

	public AttributeMeta Language { get; }

	public OperationMeta LoadFullTextIndexAsync { get; }

	#region Operations

	/// <summary>
	/// Runs once, as the constructor's final step. It assigns privately set properties because C#
	/// allows a get-only auto-property to be assigned only in a constructor or initializer, not in
	/// a method like this one.
	/// </summary>
	private void InternalConstructor()
	{
		SetClientType = RegisterOperationMeta(nameof(SetClientType), OperationOptions.None);
		CreateObject = RegisterOperationMeta(nameof(CreateObject), OperationOptions.Unsafe);
		RequestObject = RegisterOperationMeta(nameof(RequestObject), OperationOptions.None);
		GetApiObjectsByIds = RegisterOperationMeta(nameof(GetApiObjectsByIds), OperationOptions.None);
		GetApiObjectsByIdentifiers = RegisterOperationMeta(nameof(GetApiObjectsByIdentifiers), OperationOptions.None);
		GetExclusiveState = RegisterOperationMeta(nameof(GetExclusiveState), OperationOptions.None);
		SetExclusiveState = RegisterOperationMeta(nameof(SetExclusiveState), OperationOptions.None);
		CreateProtectedObject = RegisterOperationMeta(nameof(CreateProtectedObject), OperationOptions.Unsafe);
		RunWideOperation = RegisterOperationMeta(nameof(RunWideOperation), OperationOptions.Unsafe);
		ReleaseLicense = RegisterOperationMeta(nameof(ReleaseLicense), OperationOptions.None);
		SubscribeApiObject = RegisterOperationMeta(nameof(SubscribeApiObject), OperationOptions.None);
		UnsubscribeEntity = RegisterOperationMeta(nameof(UnsubscribeEntity), OperationOptions.None);
		RemoteExecuteQuery = RegisterOperationMeta(nameof(RemoteExecuteQuery), OperationOptions.None);
		GetCollectionRange = RegisterOperationMeta(nameof(GetCollectionRange), OperationOptions.None);
		GetCollectionCount = RegisterOperationMeta(nameof(GetCollectionCount), OperationOptions.None);
		GetCollectionAny = RegisterOperationMeta(nameof(GetCollectionAny), OperationOptions.None);
		CreateCollectionEnumerator = RegisterOperationMeta(nameof(CreateCollectionEnumerator), OperationOptions.None);
		SubscribeApiCollection = RegisterOperationMeta(nameof(SubscribeApiCollection), OperationOptions.None);
		CreateScopeItemEnumerator = RegisterOperationMeta(nameof(CreateScopeItemEnumerator), OperationOptions.None);
		ScopeContains = RegisterOperationMeta(nameof(ScopeContains), OperationOptions.None);
		CreateScopeEnumerator = RegisterOperationMeta(nameof(CreateScopeEnumerator), OperationOptions.None);
		CreateScopeCollection = RegisterOperationMeta(nameof(CreateScopeCollection), OperationOptions.None);
		GetAsyncOperationResult = RegisterOperationMeta(nameof(GetAsyncOperationResult), OperationOptions.None);
		GetApiObjectById = RegisterOperationMeta(nameof(GetApiObjectById), OperationOptions.None);
		SendConfirmedAccess = RegisterOperationMeta(nameof(SendConfirmedAccess), OperationOptions.None);
		RemoveAccess = RegisterOperationMeta(nameof(RemoveAccess), OperationOptions.None);
	}

	public OperationMeta SetClientType { get; private set; }

	public OperationMeta CreateObject { get; private set; }

	public OperationMeta RequestObject { get; private set; }

	public OperationMeta GetApiObjectsByIds { get; private set; }

	public OperationMeta GetApiObjectsByIdentifiers { get; private set; }

	public OperationMeta GetExclusiveState { get; private set; }

	public OperationMeta SetExclusiveState { get; private set; }

	public OperationMeta CreateProtectedObject { get; private set; }

	public OperationMeta RunWideOperation { get; private set; }

	public OperationMeta ReleaseLicense { get; private set; }

	public OperationMeta SubscribeApiObject { get; private set; }

	public OperationMeta UnsubscribeEntity { get; private set; }

	public OperationMeta RemoteExecuteQuery { get; private set; }

	public OperationMeta GetCollectionRange { get; private set; }

	public OperationMeta GetCollectionCount { get; private set; }

	public OperationMeta GetCollectionAny { get; private set; }

	public OperationMeta CreateCollectionEnumerator { get; private set; }

	public OperationMeta SubscribeApiCollection { get; private set; }

	public OperationMeta CreateScopeItemEnumerator { get; private set; }

	public OperationMeta ScopeContains { get; private set; }

	public OperationMeta CreateScopeEnumerator { get; private set; }

	public OperationMeta CreateScopeCollection { get; private set; }

	public OperationMeta GetAsyncOperationResult { get; private set; }

	public OperationMeta GetApiObjectById { get; private set; }

	public OperationMeta SendConfirmedAccess { get; private set; }

	public OperationMeta RemoveAccess { get; private set; }
	#endregion
}
