/*
 * Prepares the metadata for a permission item. After ApiObjectMeta takes the object type, a plain
 * Value attribute and two roles, Role and Permission, are registered and kept in get-only
 * properties.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="PermissionItem"/>.
	/// </summary>
	public class PermissionItemMeta : ApiObjectMeta
	{
		public PermissionItemMeta(ObjectType objectType)
			: base(objectType)
		{
			this.Value = this.RegisterAttributeMeta("Value", MemberTypes.Attribute);
			this.Role = this.RegisterAttributeMeta("Role", MemberTypes.Role);
			this.Permission = this.RegisterAttributeMeta("Permission", MemberTypes.Role);
		}

		public AttributeMeta Value { get; }
		public AttributeMeta Role { get; }
		public AttributeMeta Permission { get; }
	}
}
