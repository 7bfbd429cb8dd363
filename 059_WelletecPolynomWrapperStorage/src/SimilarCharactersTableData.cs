using System;
using Welletec.Polynom.Common.Subscriptions; using Welletec.Polynom.Engine.Core.Entity; using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>Класс SimilarCharactersTableData</summary>
	[IsSingleton]
	public class SimilarCharactersTableData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, ISimilarCharactersTableData
	{
		/// <summary>Создает представление SimilarCharactersTableData в памяти по идентификатору. Заполнить данные можно при помощи метода LoadObject. 
		/// Представление соответствует состоянию объекта в базе данных или где бы он ни сохранялся на момент вызова. Представление является уникальным на 
		/// все соединения с базой данных.
		/// Конкретный способ создания этого объекта сгенерирован руководством
		/// </summary>
		/// <param name="objectManager">Настройки подключения и состояния соединения.</param>
		/// <param name="cls">Метакласс объекта</param>
		/// <param name="identifier">Идентификатор SimilarCharactersTableData</param>
		/// <param name="storageType">Тип хранения объекта</param> 
		/// <param name="state">Состояние объекта</param>
		protected SimilarCharactersTableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Original) : base(objectManager, cls, identifier, storageType, state)
        {
        }


	#region Классификатор
		
		/// <summary>
		/// Возвращает метакласс для текущего класса.
		/// </summary>
        public static new IRunTimeClass RunTimeClass()
		{
			// The class carries IsSingleton, so this metaclass describes a single table object per
			// store. UseTable switches the whole mapping on or off at once.
			return (IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SimilarCharactersTableData));
		}
		/// <summary>Создает runtime объект для атрибута UseTable</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeUseTable { get => (IRunTimeAttribute)SimilarCharactersTableData.RunTimeClass().AllMembers[0]; }
		/// <summary>Создает runtime объект для роли AllSimilarCharacters</summary>
		/// <returns>IRunTimeRole</returns>
		public static new IRunTimeRole RoleAllSimilarCharacters { get => (IRunTimeRole)SimilarCharactersTableData.RunTimeClass().AllMembers[1]; }
	#endregion

	#region Members

		/// <summary>
		/// Использовать таблицу
		/// </summary>
		/// <value>bool</value>
		public new bool UseTable
		{ 
			get 
			{ 
				// The stored value is unboxed straight to bool. A null or non-bool stored value
				// throws InvalidCastException or NullReferenceException rather than reading as
				// false.
				return (bool)GetMemberValue(AttributeUseTable);
			} 
			set 
			{ 
				SetMemberValue(AttributeUseTable, value);
			} 
		}
		/// <summary>
		/// Все похожие символы
		/// </summary>
		/// <value>ICoreObjectWrapperCollection&lt;ISimilarCharactersData&gt;</value>
		public new ICoreObjectWrapperCollection<ISimilarCharactersData> AllSimilarCharacters
		{ 
			get 
			{ 
				// This role has no setter. Entries are attached from the character side by setting
				// SimilarCharactersData.SimilarCharactersTable.
				return (ICoreObjectWrapperCollection<ISimilarCharactersData>)GetMemberValue(RoleAllSimilarCharacters);
			} 
		}
#region Member Methods
#endregion
	#endregion
	}
}
