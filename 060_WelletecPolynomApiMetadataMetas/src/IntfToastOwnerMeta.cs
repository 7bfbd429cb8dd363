using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Интерфейс для входящих в онлайн-информацию</summary>
	public class IntfToastOwnerMeta : InterfaceMeta
	{
		/// <summary> Конструктор. </summary>
		public IntfToastOwnerMeta()
		{
			// Holds the pop-up notices attached to the owning object.
			Toasts = RegisterCollectionMeta("Toasts");
		}

		/// <summary>Онлайн-сообщения</summary>
		public CollectionMeta Toasts { get; }
	}
}
