/*
 * Acts as the client-side object for a table-valued property. Most getters fill their backing
 * field on first use through RequestData or EnsureManagedCollection, keyed by a
 * Meta.TablePropertyValue or Meta.IntfFormulaAppointer entry. Row creation and formula operations
 * go through ProxyClient.Execute. Data pushed from outside arrives through SetValue and
 * SetValueManual, which match a byte index against the meta entries and store it in the matching
 * field. ToValueData, ToBytes and the equality and comparison members all read the cell grid,
 * columns and rows, so they can trigger those same fetches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Table;


namespace Welletec.Polynom.Api.Objects
{
	internal class TablePropertyValue : PropertyValue, ITablePropertyValue, IApiObject, IEquatable<TablePropertyValue>, IFormulaAppointer, IAbleToHaveId
	{
		public TablePropertyValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
		{
		}

		private ManagedApiCollection _appointedFormulas;
		public IApiReadOnlyCollection<IAppointedFormula> AppointedFormulas => EnsureManagedCollection<IAppointedFormula>(Meta.IntfFormulaAppointer.AppointedFormulas, ref _appointedFormulas);

		private ManagedApiCollection _allAppointedFormulas;
		public IApiReadOnlyCollection<IAppointedFormula> AllAppointedFormulas => EnsureManagedCollection<IAppointedFormula>(Meta.IntfFormulaAppointer.AllAppointedFormulas, ref _allAppointedFormulas);

		private IAbstractValue[][] _value;
		public IAbstractValue[][] Value => RequestData(Meta.TablePropertyValue.Value, ref _value);

		public ITablePropertyValueColumnData[] ColumnDatas 
		{ 
			get 
			{
				// The array is sized from Columns.Count and filled in enumeration order, so a
				// table with 3 columns gives a 3-element array.
				var result = new ITablePropertyValueColumnData[Columns.Count];
				var count = 0;
				foreach (var column in Columns)
				{
					result[count] = column;
					count++;
				}
				return result;
			} 
		}		

		private bool _isNull;
		public override bool IsNull => RequestData(Meta.TablePropertyValue.IsNull, ref _isNull);

		private IPropertyOwner _owner;
		public IPropertyOwner Owner => RequestData(Meta.TablePropertyValue.Owner, ref _owner);

		private ManagedApiCollection _rows;
		public IApiReadOnlyCollection<ITablePropertyRow> Rows => EnsureManagedCollection<ITablePropertyRow>(Meta.TablePropertyValue.Rows, ref _rows);

		private ManagedApiCollection _columns;
		public IApiReadOnlyCollection<ITablePropertyValueColumn> Columns => EnsureManagedCollection<ITablePropertyValueColumn>(Meta.TablePropertyValue.Columns, ref _columns);

		private IPropertyQualifier _qualifier;
		public IPropertyQualifier Qualifier => RequestData(Meta.TablePropertyValue.Qualifier, ref _qualifier);

		private Guid _id;
		public Guid Id => RequestData(Meta.TablePropertyValue.Id, ref _id);

		public IAsyncOperation EvaluateFormulasAsync() => ProxyClient.Execute<IAsyncOperation, ITablePropertyValue>(this, Meta.IntfFormulaAppointer.EvaluateFormulasAsync);

		public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula) =>
			ProxyClient.Execute<IAppointedFormula, ITablePropertyValue>(this, Meta.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula, formulaTargetQualifier, formula);

		public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula) =>
			ProxyClient.Execute<bool, ITablePropertyValue>(this, Meta.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula, formulaTargetQualifier, formula);

		public override IPropertyValueData ToValueData()
		{
			// Reads Value, ColumnDatas and RowIds together, so building the snapshot may fetch the
			// cells, columns and rows if they are not yet cached.
			return new TablePropertyValueData(Definition, Value, ColumnDatas, RowIds);
		}

		public ITablePropertyRow AddRow()
		{
			return ProxyClient.Execute<ITablePropertyRow, ITablePropertyValue>(this, Meta.TablePropertyValue.AddRow);
		}

		protected override bool SetValue(byte index, dynamic value)
		{
			// The base class gets the first chance at the index. Only indexes it does not claim
			// fall through to the table-specific fields below.
			if (base.SetValue(index, (object)value))
				return true;

			if (Meta.TablePropertyValue.Value.Match(index))
			{
				// An explicit cast is needed because value is dynamic.
				_value = (IAbstractValue[][])value;
				return true;
			}

			if (Meta.TablePropertyValue.IsNull.Match(index))
			{
				_isNull = value;
				return true;
			}

			if (Meta.TablePropertyValue.Owner.Match(index))
			{
				_owner = value;
				return true;
			}

			if (Meta.TablePropertyValue.Qualifier.Match(index))
			{
				_qualifier = value;
				return true;
			}

			if (Meta.TablePropertyValue.Id.Match(index))
			{
				_id = value;
				return true;
			}

			if (Meta.TablePropertyValue.Columns.Match(index))
			{
				_columns = value;
				return true;
			}

			// Returning false tells the caller that no field here handled this index.
			return false;
		}

		public bool Equals(TablePropertyValue other)
		{
			// A null argument returns false. Otherwise the comparison is based on the data, not on
			// the reference.
			return other != null && TablePropertyValueData.EqualData(this, other);
		}

		public override byte[] ToBytes()
		{
			return TableValueTools.GetBytes(this);
		}

		// implementaion of ITableValue
		object[] ITableValue.Columns => Columns.OfType<object>().ToArray();
		/// <summary>
		/// Maps each row to its ObjectId and keeps the Rows order.
		/// </summary>
		public IReadOnlyList<int> RowIds => Rows.Select(row => row.ObjectId).ToArray();		
		protected override bool InnerEquals(IPropertyValueData other) => TablePropertyValueData.EqualData(this, other as ITablePropertyValueData);
		/// <summary>
		/// The direct cast throws InvalidCastException when other is not an ITableValue.
		/// </summary>
		protected override int InnerCompare(object other) => TableValueTools.Compare(this, (ITableValue)other);

		protected override bool SetValueManual(byte index, dynamic value)
		{
			if (base.SetValueManual(index, (object)value))
				return true;

			if (Meta.TablePropertyValue.Value.Match(index))
			{
				// Treats ValueData as a list of rows, where each row is a list of ApiObjectData.
				// The loops build a jagged array of the same shape; for example, 2 rows of 3 items
				// give val[2][3]. Rows may differ in length.
				IReadOnlyList<object> valueMl = value.ValueData;

				var val = new IAbstractValue[valueMl.Count][];

				var i = 0;
				foreach (IReadOnlyList<ApiObjectData> list in valueMl)
				{
					var data = new IAbstractValue[list.Count];
					val[i] = data;
					var j = 0;
					foreach (ApiObjectData v in list)
					{
						// Each cell is registered with the concrete Clients.ProxyClient, and the
						// returned object becomes the cell value. The cast throws if ProxyClient
						// is a different implementation.
						var code = ((Clients.ProxyClient)ProxyClient).RegisterObject(v);
						data[j] = (IAbstractValue)code;
						j++;
					}
					i++;
				}
				_value = val;
				return true;
			}
			return false;
		}
	}
}
