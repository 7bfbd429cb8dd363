/*
 * Exposes the settings of a table property value column as an ApiObject whose six properties are
 * cached in private fields. Getters read through RequestData, and the four writable properties
 * write through SendData. Each call passes its descriptor from Meta.TablePropertyValueColumn and
 * its backing field by ref. SetValue and GetValue reach the same fields by index, trying the base
 * class first.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
	internal class TablePropertyValueColumn : ApiObject, ITablePropertyValueColumn
	{
		public TablePropertyValueColumn(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) {}

		/// <summary>
		/// These fields are shared: accessors pass them by ref, while SetValue and GetValue touch
		/// them directly by index.
		/// </summary>
		private ITablePropertyValue _ownerValue;
		private ITablePropertyDefinitionColumn _tablePropertyDefinitionColumn;
		private IFormula _formula;
		private IMeasureUnit _measureUnit;
		private int _width;
		private bool _isFormulaOverriddenByNull;

		public ITablePropertyValue OwnerValue => RequestData(Meta.TablePropertyValueColumn.OwnerValue, ref _ownerValue);

		public ITablePropertyDefinitionColumn TablePropertyDefinitionColumn => RequestData(Meta.TablePropertyValueColumn.TablePropertyDefinitionColumn, ref _tablePropertyDefinitionColumn);

		public IFormula Formula
		{
			get => RequestData(Meta.TablePropertyValueColumn.Formula, ref _formula); 
			set => SendData(Meta.TablePropertyValueColumn.Formula, ref _formula, value);
		}

		public IMeasureUnit MeasureUnit
		{
			get => RequestData(Meta.TablePropertyValueColumn.MeasureUnit, ref _measureUnit); 
			set => SendData(Meta.TablePropertyValueColumn.MeasureUnit, ref _measureUnit, value);
		}

		public int Width
		{
			get => RequestData(Meta.TablePropertyValueColumn.Width, ref _width); 
			set => SendData(Meta.TablePropertyValueColumn.Width, ref _width, value);
		}

		public bool IsFormulaOverriddenByNull
		{
			get => RequestData(Meta.TablePropertyValueColumn.IsFormulaOverriddenByNull, ref _isFormulaOverriddenByNull); 
			set => SendData(Meta.TablePropertyValueColumn.IsFormulaOverriddenByNull, ref _isFormulaOverriddenByNull, value);
		}

		/// <summary>
		/// The base class gets first claim, so an index it handles never reaches these fields. Each
		/// Match test runs in turn, and the first hit casts, stores and returns true. An index
		/// matching none returns false.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value)) return true;
		
			if (Meta.TablePropertyValueColumn.OwnerValue.Match(index))
			{
				_ownerValue = (ITablePropertyValue)value;
				return true;
			}
		
			if (Meta.TablePropertyValueColumn.TablePropertyDefinitionColumn.Match(index))
			{
				_tablePropertyDefinitionColumn = (ITablePropertyDefinitionColumn)value;
				return true;
			}
		
			if (Meta.TablePropertyValueColumn.Formula.Match(index))
			{
				_formula = (IFormula)value;
				return true;
			}
		
			if (Meta.TablePropertyValueColumn.MeasureUnit.Match(index))
			{
				_measureUnit = (IMeasureUnit)value;
				return true;
			}
		
			if (Meta.TablePropertyValueColumn.Width.Match(index))
			{
				// This is unboxing: a non-int value throws InvalidCastException and null throws
				// NullReferenceException, and the bool case below behaves alike.
				_width = (int)value;
				return true;
			}
		
			if (Meta.TablePropertyValueColumn.IsFormulaOverriddenByNull.Match(index))
			{
				_isFormulaOverriddenByNull = (bool)value;
				return true;
			}
		
			return false;
		}

		/// <summary>
		/// Reads back only Formula, MeasureUnit, Width and IsFormulaOverriddenByNull; any other
		/// index the base declines gives false.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value)) return true;
			
			if (Meta.TablePropertyValueColumn.Formula.Match(index))
			{
				// Entity references pass through GetStrongApiEntity, while Width and the flag are
				// returned boxed as stored.
				value = GetStrongApiEntity(_formula);
				return true;
			}
			
			if (Meta.TablePropertyValueColumn.MeasureUnit.Match(index))
			{
				value = GetStrongApiEntity(_measureUnit);
				return true;
			}
			
			if (Meta.TablePropertyValueColumn.Width.Match(index))
			{
				value = _width;
				return true;
			}
			
			if (Meta.TablePropertyValueColumn.IsFormulaOverriddenByNull.Match(index))
			{
				value = _isFormulaOverriddenByNull;
				return true;
			}
			
			return false;
		}
	}
}
