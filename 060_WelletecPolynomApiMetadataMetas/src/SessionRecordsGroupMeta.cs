/*
 * Describes a session records group. It extends TimedRecordsGroupMeta, attaches the
 * deletable-object interface, and registers one collection plus four attributes, of which only
 * User is a Role.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class SessionRecordsGroupMeta : TimedRecordsGroupMeta
{
	/// <summary>
	/// The base receives only the object type. The interface metadata is attached here, after the
	/// base constructor has run.
	/// </summary>
	public SessionRecordsGroupMeta(
		ObjectType objectType, 
		IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta
	)
		: base(objectType)
	{
		this.RegisterInterface(intfDeleteableApiObjectMeta);

		TransactionRecordsGroups = RegisterCollectionMeta(nameof(TransactionRecordsGroups));
		SessionResult = RegisterAttributeMeta(nameof(SessionResult), MemberTypes.Attribute);
		User = RegisterAttributeMeta(nameof(User), MemberTypes.Role);
		ModuleName = RegisterAttributeMeta(nameof(ModuleName), MemberTypes.Attribute);
		MachineName = RegisterAttributeMeta(nameof(MachineName), MemberTypes.Attribute);
	}

	public CollectionMeta TransactionRecordsGroups { get; }

	public AttributeMeta SessionResult { get; }

	public AttributeMeta User { get; }

	public AttributeMeta ModuleName { get; }

	public AttributeMeta MachineName { get; }
}
