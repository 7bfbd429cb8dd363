using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.MeasureClassificationTree"/>.
	/// </summary>
	public class MeasureClassificationTreeMeta : TreeMeta
	{
		/// <summary>
		/// Adds no members of its own; everything it exposes comes from TreeMeta.
		/// </summary>
		public MeasureClassificationTreeMeta(ObjectType objectType)
			: base(objectType)
		{
		}
	}
}
