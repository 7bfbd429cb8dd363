using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание служебного корневого класса для разыменования Вида.Свойства</summary>
	public class LinkedPropertyInfoMeta : ApiObjectMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkedPropertyInfoMeta(ObjectType objectType) : base(objectType)
		{
			// Both members are roles: the end of a link definition together with the item it
			// applies to.
			LinkDefinitionEnd = RegisterAttributeMeta("LinkDefinitionEnd", MemberTypes.Role);
			LinkableItem = RegisterAttributeMeta("LinkableItem", MemberTypes.Role);
		}

		/// <summary>Определение связи</summary>
		public AttributeMeta LinkDefinitionEnd { get; }

		/// <summary>Связуемый элемент</summary>
		public AttributeMeta LinkableItem { get; }
	}
}
