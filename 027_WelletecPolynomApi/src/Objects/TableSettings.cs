/*
 * Abstract base for table settings that holds no data beyond the column definition collection;
 * every other member forwards straight to ProxyClient.Execute with this object, an operation
 * descriptor from Meta.TableSettings and the arguments. Most operations come in overload pairs
 * naming a column either by ITableColumnDefinition or by IPropertyQualifier, each overload with
 * its own descriptor. When Execute has two generic arguments, the first is the result type; void
 * operations use the single-argument form.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
	internal abstract class TableSettings : ApiObject, ITableSettings
	{
		protected TableSettings(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) {}

		/// <summary>
		/// Backs TableColumnDefinitions and is passed by ref to EnsureManagedCollection.
		/// </summary>
		private ManagedApiCollection _tableColumnDefinitions;

		public IApiReadOnlyCollection<ITableColumnDefinition> TableColumnDefinitions => EnsureManagedCollection<ITableColumnDefinition>(Meta.TableSettings.TableColumnDefinitions, ref _tableColumnDefinitions);

		/// <summary>
		/// Creation exists only in the property-qualifier form and returns the definition produced
		/// by the call.
		/// </summary>
		public ITableColumnDefinition CreateTableColumnDefinition(IPropertyQualifier propertyQualifier) => ProxyClient.Execute<ITableColumnDefinition,ITableSettings>(this,Meta.TableSettings.CreateTableColumnDefinitionByPropertyQualifier, propertyQualifier); 

		public void DeleteTableColumnDefinition(ITableColumnDefinition tableColumnDefinition) => ProxyClient.Execute<ITableSettings>(this,Meta.TableSettings.DeleteTableColumnDefinitionByTableColumnDefinition, tableColumnDefinition);

		public void DeleteTableColumnDefinition(IPropertyQualifier propertyQualifier) => ProxyClient.Execute<ITableSettings>(this,Meta.TableSettings.DeleteTableColumnDefinitionByPropertyQualifier, propertyQualifier);

		public bool CanDeleteTableColumnDefinition(ITableColumnDefinition tableColumnDefinition) => ProxyClient.Execute<bool,ITableSettings>(this,Meta.TableSettings.CanDeleteTableColumnDefinitionByTableColumnDefinition, tableColumnDefinition); 

		public bool CanDeleteTableColumnDefinition(IPropertyQualifier propertyQualifier) => ProxyClient.Execute<bool,ITableSettings>(this,Meta.TableSettings.CanDeleteTableColumnDefinitionByPropertyQualifier, propertyQualifier); 

		public int GetColumnPosition(ITableColumnDefinition tableColumnDefinition) => ProxyClient.Execute<int,ITableSettings>(this,Meta.TableSettings.GetColumnPositionByTableColumnDefinition, tableColumnDefinition); 

		/// <summary>
		/// SetColumnPosition sends the column key first and the int newPosition second, matching
		/// what GetColumnPosition reads for the same key.
		/// </summary>
		public void SetColumnPosition(ITableColumnDefinition tableColumnDefinition, int newPosition) => ProxyClient.Execute<ITableSettings>(this,Meta.TableSettings.SetColumnPositionByTableColumnDefinitionAndNewPosition, tableColumnDefinition, newPosition);

		public int GetColumnPosition(IPropertyQualifier propertyQualifier) => ProxyClient.Execute<int,ITableSettings>(this,Meta.TableSettings.GetColumnPositionByPropertyQualifier, propertyQualifier); 

		public void SetColumnPosition(IPropertyQualifier propertyQualifier, int newPosition) => ProxyClient.Execute<ITableSettings>(this,Meta.TableSettings.SetColumnPositionByPropertyQualifierAndNewPosition, propertyQualifier, newPosition);
	}
}
