/*
 * Sets up the metadata for an item held in a multi catalog. The object type goes to ApiObjectMeta,
 * all eight interface metas received are registered, and then two role attributes are added. The
 * catalog and group metadata hand some interfaces to their base constructors, but here the base
 * takes only the object type, so every interface goes through RegisterInterface in this
 * constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.MultiCatalogedItem"/>.
	/// </summary>
	public class MultiCatalogedItemMeta : ApiObjectMeta
	{
		public MultiCatalogedItemMeta(
			ObjectType objectType,
			IntfLinkableMeta intfLinkableMeta,
			IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
			IntfAbleToBeFavoriteMeta intfAbleToBeFavoriteMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
			IntfAbleToBeRecentMeta intfAbleToBeRecentMeta,
			IntfPropertyOwnerMeta intfPropertyOwnerMeta,
			IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta)
			: base(objectType)
		{
			this.RegisterInterface<IntfLinkableMeta>(intfLinkableMeta);
			this.RegisterInterface<IntfLocateableApiObjectMeta>(intfLocateableApiObjectMeta);
			this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
			this.RegisterInterface<IntfAbleToBeFavoriteMeta>(intfAbleToBeFavoriteMeta);
			this.RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
			this.RegisterInterface<IntfAbleToBeRecentMeta>(intfAbleToBeRecentMeta);
			this.RegisterInterface<IntfPropertyOwnerMeta>(intfPropertyOwnerMeta);
			this.RegisterInterface<IntfPropertyValueOwnerMeta>(intfPropertyValueOwnerMeta);

			// GroupPropertyOwner and MultiGroup are both registered as MemberTypes.Role and kept
			// in get-only properties.
			this.GroupPropertyOwner = this.RegisterAttributeMeta("GroupPropertyOwner", MemberTypes.Role);
			this.MultiGroup = this.RegisterAttributeMeta("MultiGroup", MemberTypes.Role);
		}

		public AttributeMeta GroupPropertyOwner { get; }
		public AttributeMeta MultiGroup { get; }
	}
}
