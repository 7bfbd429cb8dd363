/*
 * Extends PropertyValueMeta for an optic property value; the base receives only the object type.
 * The constructor registers six attributes, one for each optic component, and stores them in
 * get-only properties.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.OpticPropertyValue"/>.
	/// </summary>
	public class OpticPropertyValueMeta : PropertyValueMeta
	{
		public OpticPropertyValueMeta(ObjectType objectType)
			: base(objectType)
		{
			// Every attribute here passes MemberTypes.Attribute combined with
			// MemberTypes.Undefined by bitwise OR, not Attribute alone as the other classes here
			// do.
			this.Ambient = this.RegisterAttributeMeta("Ambient", MemberTypes.Attribute | MemberTypes.Undefined);
			this.Diffuse = this.RegisterAttributeMeta("Diffuse", MemberTypes.Attribute | MemberTypes.Undefined);
			this.Emission = this.RegisterAttributeMeta("Emission", MemberTypes.Attribute | MemberTypes.Undefined);
			this.Shininess = this.RegisterAttributeMeta("Shininess", MemberTypes.Attribute | MemberTypes.Undefined);
			this.Specularity = this.RegisterAttributeMeta("Specularity", MemberTypes.Attribute | MemberTypes.Undefined);
			this.Transparency = this.RegisterAttributeMeta("Transparency", MemberTypes.Attribute | MemberTypes.Undefined);
		}

		public AttributeMeta Ambient { get; }
		public AttributeMeta Diffuse { get; }
		public AttributeMeta Emission { get; }
		public AttributeMeta Shininess { get; }
		public AttributeMeta Specularity { get; }
		public AttributeMeta Transparency { get; }
	}
}
