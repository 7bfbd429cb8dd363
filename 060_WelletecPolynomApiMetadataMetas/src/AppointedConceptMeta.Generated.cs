/*
 * Builds the member metadata for one API object type: five attributes, two Role members named
 * Concept and ConceptAppointer, and one operation, each kept in a get-only property after
 * registration.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class AppointedConceptMeta : ApiObjectMeta
	{
		public AppointedConceptMeta(ObjectType objectType)
			: base(objectType)
		{
			// Position and IsDisabled are registered as DerivedAttribute, while IsMandatory,
			// IsInheritable and IsPredefined use MemberTypes.Attribute; the kind argument is the
			// only thing that sets them apart here.
			Position = RegisterAttributeMeta("Position", MemberTypes.DerivedAttribute);
			IsMandatory = RegisterAttributeMeta("IsMandatory", MemberTypes.Attribute);
			IsInheritable = RegisterAttributeMeta("IsInheritable", MemberTypes.Attribute);
			IsDisabled = RegisterAttributeMeta("IsDisabled", MemberTypes.DerivedAttribute);
			IsPredefined = RegisterAttributeMeta("IsPredefined", MemberTypes.Attribute);
			Concept = RegisterAttributeMeta("Concept", MemberTypes.Role);
			ConceptAppointer = RegisterAttributeMeta("ConceptAppointer", MemberTypes.Role);
			GetOverlappedAppointedConceptByConceptAppointer = RegisterOperationMeta("GetOverlappedAppointedConceptByConceptAppointer");
		}

		public AttributeMeta Position { get; }
		public AttributeMeta IsMandatory { get; }
		public AttributeMeta IsInheritable { get; }
		public AttributeMeta IsDisabled { get; }
		public AttributeMeta IsPredefined { get; }
		public AttributeMeta Concept { get; }
		public AttributeMeta ConceptAppointer { get; }
		public OperationMeta GetOverlappedAppointedConceptByConceptAppointer { get; }
	}
}
