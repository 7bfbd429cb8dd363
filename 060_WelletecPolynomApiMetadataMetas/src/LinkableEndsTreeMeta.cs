using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Дерево определений связей, доступных для работы для связуемого класса</summary>
	public class LinkableEndsTreeMeta : LinkDefClassificationTreeMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkableEndsTreeMeta(ObjectType objectType) : base(objectType)
		{
		}
	}
}
