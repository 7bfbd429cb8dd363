/*
 * Represents a table row with an owner cached in _owner and a read-only cell collection kept in
 * _cells via EnsureManagedCollection, both keyed by Meta.TableRow descriptors.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
	internal class TableRow : ApiObject, ITableRow
	{
		public TableRow(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) {}

		private IPropertyOwner _owner;
		private ManagedApiCollection _cells;

		public IPropertyOwner Owner => RequestData(Meta.TableRow.Owner, ref _owner); 

		public IApiReadOnlyCollection<ITableCell> Cells => EnsureManagedCollection<ITableCell>(Meta.TableRow.Cells, ref _cells);

		/// <summary>
		/// Only Owner is stored by index; any other index the base class declines returns false.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value)) return true;
		
			if (Meta.TableRow.Owner.Match(index))
			{
				_owner = (IPropertyOwner)value;
				return true;
			}
		
			return false;
		}
	}
}
