using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Concurrency.Session;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
	/// <summary>
	/// Пакет, для отправки изменений в объектах.
	/// </summary>
	public class CoreObjectUpdatePackage : UpdatePackage
	{
		/// <summary>
		/// Создает пакет обновления
		/// </summary>
		/// <param name="ownerId">Id создателя пакета</param>
		/// <param name="sessionId">Id сессии-создателя пакета</param>
		/// <param name="concurrencyMode">Режим работы для пакета</param>
		/// <param name="id">Id пакета</param>
		public CoreObjectUpdatePackage(Guid id, Guid ownerId, Guid sessionId, ConcurrencyMode concurrencyMode) :
			base(id, ownerId, sessionId, concurrencyMode)
		{
			SetBody(new CoreObjectUpdatePackageBody());
		}

		/// <summary>
		/// Пакет данных об изменениях объектов.
		/// </summary>
		public CoreObjectUpdatePackageBody UpdatePackageBody => (CoreObjectUpdatePackageBody)Body;

		/// <summary>
		/// Пакет пустой или нет.
		/// </summary>
		public override bool IsEmpty
		{
			// The package counts as empty if either the base is empty or the body has no changer
			// data.
			get { return base.IsEmpty || UpdatePackageBody.ChangerDatas.Count == 0; }
		}

		/// <summary>
		/// Идентификаторы созданных объектов.
		/// </summary>
		public HashSet<CoreObjectIdentifier> CreatedObjects
		{
			get { return UpdatePackageBody.CreatedObjects; }
			set { UpdatePackageBody.CreatedObjects = value; }
		}

		/// <summary>
		/// Идентификаторы измененных объектов.
		/// </summary>
		public HashSet<CoreObjectIdentifier> ModifiedObjects
		{
			// Built anew on every read, so changes to the returned set are not kept.
			get { return GetModifiedObjects(); }
		}

		/// <summary>
		/// Идентификаторы удаленных объектов.
		/// </summary>
		public HashSet<CoreObjectIdentifier> DeletedObjects
		{
			get { return UpdatePackageBody.DeletedObjects; }
			set { UpdatePackageBody.DeletedObjects = value; }
		}
		 
		/// <summary>
		/// Элементы модифицированных объектов. [Идентификатор объекта, [Индекс элемента]].
		/// </summary>
		public Dictionary<CoreObjectIdentifier, HashSet<int>> ModifiedPrimitiveEnds
		{
			get { return UpdatePackageBody.ModifiedObjects; }
			set { UpdatePackageBody.ModifiedObjects = value; }
		}
		 
		/// <summary>
		/// Модифицированные объекты.
		/// [Идентификатор объекта, [Индекс элемента, Объект изменивший связь]].
		/// </summary>
		public Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>> ModifiedOneEnds
		{
			get { return UpdatePackageBody.OneEndReferences; }
			set { UpdatePackageBody.OneEndReferences = value; }
		}
		 
		/// <summary>
		/// Добавленные объекты.
		/// [Идентификатор объекта, [Индекс элемента, [Идентификатор объекта, Идентификатор добавленного в элемент объекта]]].
		/// </summary>
		public Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>>
			AddedManyEnd
		{
			get { return UpdatePackageBody.AddedManyEndReferences; }
			set { UpdatePackageBody.AddedManyEndReferences = value; }
		}

		/// <summary>
		/// Удаленные объекты.
		/// [Идентификатор объекта, [Индекс элемента, [Идентификатор объекта, Идентификатор добавленного в элемент объекта]]].
		/// </summary>
		public Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>>
			RemovedManyEnd
		{
			get { return UpdatePackageBody.RemovedManyEndReferences; }
			set { UpdatePackageBody.RemovedManyEndReferences = value; }
		}

		/// <summary>
		/// Измененные индексы дочерних объектов.<br />
		///	[CoreObjectIdentifier, [Индекс элемента, [ Список Id объекта, Новый индекс ]]
		/// </summary>
		public Dictionary<CoreObjectIdentifier,
			Dictionary<int, List<System.Tuple<CoreObjectIdentifier, int>>>> OrderManyEnd
		{
			get { return UpdatePackageBody.OrderManyEndReferences; }
			set { UpdatePackageBody.OrderManyEndReferences = value; }
		}

		#region Methods
		/// <summary>
		/// Возвращает id измененых объектов.
		/// </summary>
		private HashSet<CoreObjectIdentifier> GetModifiedObjects()
		{
			// A HashSet, so an object that shows up in several change maps is listed only once.
			HashSet<CoreObjectIdentifier> result = new HashSet<CoreObjectIdentifier>();
			foreach(KeyValuePair<CoreObjectIdentifier, HashSet<int>> modifiedPrimitiveEnd in ModifiedPrimitiveEnds)
			{
				result.Add(modifiedPrimitiveEnd.Key);
			}

			foreach(KeyValuePair<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>> modifiedOneEnd in
					ModifiedOneEnds)
			{
				result.Add(modifiedOneEnd.Key);
			}

			// Added, removed and order key lists add object Ids.
			foreach(KeyValuePair<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier,
				        CoreObjectIdentifier>>> addedManyEnd in AddedManyEnd)
			{
				result.Add(addedManyEnd.Key);
			}

			foreach(KeyValuePair<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier,
				CoreObjectIdentifier>>> removedManyEnd in RemovedManyEnd)
			{
				result.Add(removedManyEnd.Key);
			}

			foreach(KeyValuePair<CoreObjectIdentifier,
				Dictionary<int, List<System.Tuple<CoreObjectIdentifier, int>>>> orderManyEnd in OrderManyEnd)
			{
				result.Add(orderManyEnd.Key);
			}

			return result;
		}

		/// <summary>
		/// Выводит данные из пакета обновлений в список строк.
		/// </summary>
		public List<string> ToStringList()
		{
			List<string> result = new List<string>();
			result.Add(
				$"{nameof(CoreObjectUpdatePackage)} Id: {Id} SessionId: {SessionId} IsEmpty: {IsEmpty} Created: {CreateTime:O}");
			// Changer data lines are printed only for a non-empty package.
			if (!IsEmpty)
			{
				result.Add("ChangerDatas begin");
				result.AddRange(((CoreObjectUpdatePackageBody)Body).ChangerDatas.Select(changerData =>
					changerData.ToString()));
				result.Add("ChangerDatas end");
			}
			result.Add("End of CoreObjectUpdatePackage");
			return result;
		}

		/// <summary>
		/// ToString.
		/// </summary>
		public override string ToString()
		{
			var stringData = ToStringList();
			// Lines are joined with a bare carriage return rather than a newline.
			return string.Join('\r', stringData);
		}
		#endregion
	}
}
