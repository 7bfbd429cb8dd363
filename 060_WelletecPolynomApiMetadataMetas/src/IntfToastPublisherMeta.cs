using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Интерфейс публикаций онлайн-информации</summary>
	public class IntfToastPublisherMeta : InterfaceMeta
	{
		/// <summary> Конструктор. </summary>
		public IntfToastPublisherMeta()
		{
		}
	}
}
