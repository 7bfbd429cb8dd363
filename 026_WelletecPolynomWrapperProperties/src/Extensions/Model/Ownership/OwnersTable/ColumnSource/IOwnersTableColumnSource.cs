/*
 * Supplies a table with column definitions and default column property qualifiers, and takes part
 * in subscriptions as a publisher.
 */
using System.Collections.Generic;
using Subscriptions = Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource
{
  public interface IOwnersTableColumnSource : Subscriptions.IPublisher, Subscriptions.ISubscriptionMember
  {
    Common.Extensions.Model.IModelCollection<IPropertyQualifier> DefaultColumnsPropertyQualifiersMember { get; }

    /// <summary>
    /// Same element type that ITableColumns.UpdateColumns accepts.
    /// </summary>
    IList<TableColumnDef> TableColumns { get; }
  }
}
