/*
 * Extends BaseCatalogMeta for a PropDef catalog. The locateable, id and name metas go to the base,
 * two group-owner interface metas are registered here, and one creation operation is added with
 * OperationOptions.None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.PropDefCatalog"/>.
	/// </summary>
	public class PropDefCatalogMeta : BaseCatalogMeta
	{
		public PropDefCatalogMeta(
			ObjectType objectType,
			IntfPropDefGroupOwnerMeta intfPropDefGroupOwnerMeta,
			IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta,
			IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta)
			: base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveNameMeta)
		{
			// Neither of these two interface metas is passed to the base constructor; this is
			// their only registration.
			this.RegisterInterface<IntfPropDefGroupOwnerMeta>(intfPropDefGroupOwnerMeta);
			this.RegisterInterface<IntfBaseGroupOwnerMeta>(intfBaseGroupOwnerMeta);

			this.CreatePropDefGroupByNameAndIdAndStorageType = this.RegisterOperationMeta("CreatePropDefGroupByNameAndIdAndStorageType", OperationOptions.None);
		}

		public OperationMeta CreatePropDefGroupByNameAndIdAndStorageType { get; }
	}
}
