using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.PropDefClassificationTree"/>.
	/// </summary>
	public class PropDefClassificationTreeMeta : TreeMeta
	{
		/// <summary>
		/// Adds no members of its own; everything it exposes comes from TreeMeta.
		/// </summary>
		public PropDefClassificationTreeMeta(ObjectType objectType)
			: base(objectType)
		{
		}
	}
}
