/*
 * Builds member metadata for one object type: a caller-supplied deletable interface descriptor is
 * registered first, followed by two roles and one attribute.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class AppointedFormulaMeta : ApiObjectMeta
	{
		public AppointedFormulaMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta)
			: base(objectType)
		{
			RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);

			Formula = RegisterAttributeMeta("Formula", MemberTypes.Role);
			FormulaAppointer = RegisterAttributeMeta("FormulaAppointer", MemberTypes.Role);
			// Unlike the two roles above, this attribute is registered through the name-only
			// overload, with no MemberTypes argument.
			FormulaTargetQualifier = RegisterAttributeMeta("FormulaTargetQualifier");
		}

		public AttributeMeta Formula { get; }
		public AttributeMeta FormulaAppointer { get; }
		public AttributeMeta FormulaTargetQualifier { get; }
	}
}
