/*
 * Describes the catalog of link definitions as a BaseCatalogMeta extended with group ownership and
 * one operation that creates a group. The constructor forwards the locateable, id and name
 * interface metas to the base class, registers the two group-owner interfaces itself and then
 * registers the operation.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание справочника определений связей</summary>
	public class LinkDefCatalogMeta : BaseCatalogMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkDefCatalogMeta(ObjectType objectType, IntfLinkDefGroupOwnerMeta intfLinkDefGroupOwnerMeta, IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta) : base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveNameMeta)
		{
			// The caller supplies these interface metas; the constructor does not create them.
			RegisterInterface(intfLinkDefGroupOwnerMeta);
			RegisterInterface(intfBaseGroupOwnerMeta);
			CreateLinkDefGroupByNameAndIdAndStorageType = RegisterOperationMeta("CreateLinkDefGroupByNameAndIdAndStorageType");
		}

		/// <summary>Создать группу определений связей по имени и идентификатору и типу хранимых объектов</summary>
		public OperationMeta CreateLinkDefGroupByNameAndIdAndStorageType { get; }
	}
}
