
/*
 * Holds four integer attributes as private fields: group, catalog, reference and vault numbers.
 * SetValue and GetValue connect an attribute index to the matching field, but only after the
 * ApiObject base class has had the first chance to handle that index. The public properties read
 * through RequestData and write through SendData, using the same metadata entries, so each
 * property, field and index stay paired.
 */
namespace Welletec.Polynom.Api.Objects
{
	using Welletec.Polynom.Api.Collections;
	using Welletec.Polynom.Api.Metadata;
	using Welletec.Polynom.Api.Metadata.Metas;
	using Welletec.Polynom.Api.Metadata.Meta;
	
	/// <summary>
	/// Серийные номера
	/// </summary>
	internal class SerialNumbers : ApiObject, ISerialNumbers
	{
		#region Конструкторы
		public SerialNumbers(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
		{}
		#endregion Конструкторы
		#region Свойства
		/// <summary>
		/// Значения запрошенных атрибутов.
		/// Если не запрошено, возращает null для вещественных и ссылочных типов и 0 для числовых.
		/// </summary>
		/// <param name="index">Индекс атрибута</param>
		protected override bool SetValue(byte index, object value)
		{
			// Attributes the base class knows are handled there first. Only indices it rejects
			// reach the four checks below, which are tested in order, and the first match wins.
			if (base.SetValue(index, value))
				return true;
			if (Meta.SerialNumbers.GroupNumber.Match(index))
			{
				// Unboxing with (int) needs a boxed Int32. A null value throws
				// NullReferenceException, and a boxed long or short throws InvalidCastException.
				_groupNumber = (int)value;
				return true;
			}
			if (Meta.SerialNumbers.CatalogNumber.Match(index))
			{
				_catalogNumber = (int)value;
				return true;
			}
			if (Meta.SerialNumbers.ReferenceNumber.Match(index))
			{
				_referenceNumber = (int)value;
				return true;
			}
			if (Meta.SerialNumbers.VaultNumber.Match(index))
			{
				_vaultNumber = (int)value;
				return true;
			}
			// False tells the caller that neither this class nor its base recognises the index.
			return false;
		}
		/// <summary>
		/// Значения запрошенных атрибутов.
		/// Если не запрошено, возращает null для вещественных и ссылочных типов и 0 для числовых.
		/// </summary>
		/// <param name="index">Индекс атрибута</param>
		protected override bool GetValue(byte index, out object value)
		{
			// This uses the same order as SetValue. The base call has already assigned value, so
			// the branches below only overwrite it for their own indices.
			if (base.GetValue(index, out value))
				return true;
			if (Meta.SerialNumbers.GroupNumber.Match(index))
			{
				// Returns the field boxed as an object, which is 0 until something has been
				// assigned to the field.
				value = _groupNumber;
				return true;
			}
			if (Meta.SerialNumbers.CatalogNumber.Match(index))
			{
				value = _catalogNumber;
				return true;
			}
			if (Meta.SerialNumbers.ReferenceNumber.Match(index))
			{
				value = _referenceNumber;
				return true;
			}
			if (Meta.SerialNumbers.VaultNumber.Match(index))
			{
				value = _vaultNumber;
				return true;
			}
			return false;
		}
		#endregion Свойства
		#region Текущие значения запрошенных атрибутов
		/// <summary>Номер группы</summary>
		private int _groupNumber;
		/// <summary>Номер учетной карточки</summary>
		private int _catalogNumber;
		/// <summary>Номер справки</summary>
		private int _referenceNumber;
		/// <summary>Номер хранилища</summary>
		private int _vaultNumber;
		#endregion Текущие значения запрошенных атрибутов
		#region Запрос значений атрибутов
		/// <summary>Номер группы</summary>
		public int GroupNumber
		{
			get
			{
				// The field is passed by ref together with its metadata entry, so RequestData
				// works on the field itself and not on a copy.
				return RequestData(Meta.SerialNumbers.GroupNumber, ref _groupNumber);
			}
			set
			{
				// The metadata here must be the same entry that SetValue and GetValue test for
				// this field, or writes and index lookups would point at different attributes.
				SendData(Meta.SerialNumbers.GroupNumber, ref _groupNumber, value);
			}
		}
		/// <summary>Номер учетной карточки</summary>
		public int CatalogNumber
		{
			get
			{
				return RequestData(Meta.SerialNumbers.CatalogNumber, ref _catalogNumber);
			}
			set
			{
				SendData(Meta.SerialNumbers.CatalogNumber, ref _catalogNumber, value);
			}
		}
		/// <summary>Номер справки</summary>
		public int ReferenceNumber
		{
			get
			{
				return RequestData(Meta.SerialNumbers.ReferenceNumber, ref _referenceNumber);
			}
			set
			{
				SendData(Meta.SerialNumbers.ReferenceNumber, ref _referenceNumber, value);
			}
		}
		/// <summary>Номер хранилища</summary>
		public int VaultNumber
		{
			get
			{
				return RequestData(Meta.SerialNumbers.VaultNumber, ref _vaultNumber);
			}
			set
			{
				SendData(Meta.SerialNumbers.VaultNumber, ref _vaultNumber, value);
			}
		}
		#endregion Запрос значений атрибутов
	}
}
