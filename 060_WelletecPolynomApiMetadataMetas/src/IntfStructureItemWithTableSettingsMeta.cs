using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Интерфейс элементов с персональными настройками табличного представления</summary>
	public class IntfStructureItemWithTableSettingsMeta : InterfaceMeta
	{
		/// <summary> Конструктор. </summary>
		public IntfStructureItemWithTableSettingsMeta()
		{
			// Registered as a role, not a plain attribute; the user-specific variant below is
			// registered the same way, so both resolve to an object.
			TableSettings = RegisterAttributeMeta("TableSettings", MemberTypes.Role);
			// A derived attribute, so it is computed rather than stored, and clients should read
			// it, not set it.
			TableSettingsAreOverriddenForCurrentUser = RegisterAttributeMeta("TableSettingsAreOverriddenForCurrentUser", MemberTypes.DerivedAttribute);
			TableSettingsForCurrentUser = RegisterAttributeMeta("TableSettingsForCurrentUser", MemberTypes.Role);
			// Holds the users who have their own settings for this item.
			UsersWithOwnTableSettings = RegisterCollectionMeta("UsersWithOwnTableSettings");
			GetTableSettingsForUserByUser = RegisterOperationMeta("GetTableSettingsForUserByUser");
			// The only unsafe member here: creating settings changes state, while the matching get
			// operation is registered without that option.
			CreateTableSettingsForUserByUser = RegisterOperationMeta("CreateTableSettingsForUserByUser", OperationOptions.Unsafe);
		}

		/// <summary>Табличные настройки</summary>
		public AttributeMeta TableSettings { get; }

		/// <summary>Настройки таблицы переопределены для текущего пользователя</summary>
		public AttributeMeta TableSettingsAreOverriddenForCurrentUser { get; }

		/// <summary>Пользовательские настройки</summary>
		public AttributeMeta TableSettingsForCurrentUser { get; }

		/// <summary>Пользователи, у которых имеются собственные настройки</summary>
		public CollectionMeta UsersWithOwnTableSettings { get; }

		/// <summary>Получить табличные настройки для пользователя по пользователю</summary>
		public OperationMeta GetTableSettingsForUserByUser { get; }

		/// <summary>Создать табличные настройки для пользователя по пользователю. Небезопасное</summary>
		public OperationMeta CreateTableSettingsForUserByUser { get; }
	}
}
