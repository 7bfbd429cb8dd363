/*
 * Sets up the metadata for a permission. ApiObjectMeta takes the object type, all six interface
 * metas received are registered here, and then a PermissionItems collection and one derived
 * attribute are added.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.Permission"/>.
	/// </summary>
	public class PermissionMeta : ApiObjectMeta
	{
		/// <summary>
		/// The interface parameters arrive in a different order from MeasureEntityMeta's, and they
		/// are registered in exactly this parameter order.
		/// </summary>
		public PermissionMeta(
			ObjectType objectType,
			IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
			IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
			IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
			IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
			: base(objectType)
		{
			this.RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
			this.RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
			this.RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);
			this.RegisterInterface<IntfCodeableApiObjectMeta>(intfCodeableApiObjectMeta);
			this.RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
			this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);

			this.PermissionItems = this.RegisterCollectionMeta("PermissionItems");
			// CurrentUserHasPermission uses MemberTypes.DerivedAttribute, whereas
			// MeasureUnitMeta's IsBasic uses DerivedDefaultAttribute. These are two distinct
			// values passed to the same registration method.
			this.CurrentUserHasPermission = this.RegisterAttributeMeta("CurrentUserHasPermission", MemberTypes.DerivedAttribute);
		}

		public CollectionMeta PermissionItems { get; }
		public AttributeMeta CurrentUserHasPermission { get; }
	}
}
