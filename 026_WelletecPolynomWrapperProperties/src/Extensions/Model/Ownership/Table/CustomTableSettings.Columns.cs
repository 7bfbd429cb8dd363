namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
	/// <summary>
	/// Column edits go to the settings in effect, as the columns are read from them: the current user's
	/// own settings when present, otherwise the structure item's shared settings.
	/// </summary>
	public partial class CustomTableSettings
	{
		private ITableSettingsBase EffectiveSettings =>
			(ITableSettingsBase)StructureItem.TableSettingsForCurrentUser ?? StructureItem.TableSettings;

		public void MoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition, int newPosition) =>
			EffectiveSettings.MoveTableColumnDefinition(tableColumnDefinition, newPosition);

		public int GetTableColumnDefinitionPosition(ITableColumnDefinition tableColumnDefinition) =>
			EffectiveSettings.GetTableColumnDefinitionPosition(tableColumnDefinition);

		public ITableColumnDefinition AddTableColumnDefinition(IPropertyQualifier propertyQualifier) =>
			EffectiveSettings.AddTableColumnDefinition(propertyQualifier);

		public bool CanRemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition) =>
			EffectiveSettings.CanRemoveTableColumnDefinition(tableColumnDefinition);

		public void RemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition) =>
			EffectiveSettings.RemoveTableColumnDefinition(tableColumnDefinition);
	}
}
