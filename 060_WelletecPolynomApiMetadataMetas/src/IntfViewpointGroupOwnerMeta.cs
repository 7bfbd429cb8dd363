using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Интерфейс владельцев групп видов</summary>
	public class IntfViewpointGroupOwnerMeta : InterfaceMeta
	{
		/// <summary> Конструктор. </summary>
		public IntfViewpointGroupOwnerMeta()
		{
			// Holds the viewpoint groups owned by the implementing object.
			ViewpointGroups = RegisterCollectionMeta("ViewpointGroups");
		}

		/// <summary>Группы видов</summary>
		public CollectionMeta ViewpointGroups { get; }
	}
}
