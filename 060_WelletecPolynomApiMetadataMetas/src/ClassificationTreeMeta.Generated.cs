/*
 * Extends TreeMeta with a single Options attribute registered as MemberTypes.Attribute.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class ClassificationTreeMeta : TreeMeta
	{
		public ClassificationTreeMeta(ObjectType objectType)
			: base(objectType)
		{
			Options = RegisterAttributeMeta("Options", MemberTypes.Attribute);
		}

		public AttributeMeta Options { get; }
	}
}
