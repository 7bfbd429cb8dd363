/*
 * Sets up the metadata for an overlapped appointed concept. ApiObjectMeta gets the object type,
 * then one plain attribute, IsDisabled, and two role attributes, ConceptAppointer and
 * AppointedConcept, are registered and stored in get-only properties. No interfaces or operations
 * are registered.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.OverlappedAppointedConcept"/>.
	/// </summary>
	public class OverlappedAppointedConceptMeta : ApiObjectMeta
	{
		public OverlappedAppointedConceptMeta(ObjectType objectType)
			: base(objectType)
		{
			this.IsDisabled = this.RegisterAttributeMeta("IsDisabled", MemberTypes.Attribute);
			this.ConceptAppointer = this.RegisterAttributeMeta("ConceptAppointer", MemberTypes.Role);
			this.AppointedConcept = this.RegisterAttributeMeta("AppointedConcept", MemberTypes.Role);
		}

		public AttributeMeta IsDisabled { get; }
		public AttributeMeta ConceptAppointer { get; }
		public AttributeMeta AppointedConcept { get; }
	}
}
