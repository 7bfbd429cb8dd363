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
	/// <summary>Класс SimilarCharactersData</summary>
	public class SimilarCharactersData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, ISimilarCharactersData
	{
		/// <summary>Создает представление SimilarCharactersData в памяти по идентификатору. Заполнить данные можно при помощи метода LoadObject. 
		/// Представление соответствует состоянию объекта в базе данных или где бы он ни сохранялся на момент вызова. Представление является уникальным на 
		/// все соединения с базой данных.
		/// Конкретный способ создания этого объекта сгенерирован руководством
		/// </summary>
		/// <param name="objectManager">Настройки подключения и состояния соединения.</param>
		/// <param name="cls">Метакласс объекта</param>
		/// <param name="identifier">Идентификатор SimilarCharactersData</param>
		/// <param name="storageType">Тип хранения объекта</param> 
		/// <param name="state">Состояние объекта</param>
		protected SimilarCharactersData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Original) : base(objectManager, cls, identifier, storageType, state)
        {
        }


        /// <summary>
        /// Удалить объект из хранилища.
        /// </summary>
        public void Delete()
        {
            // Deletion goes through the base class's PrivateDelete, so any rules the base applies
            // on delete also apply here. Only this class exposes Delete; the table class does not.
            PrivateDelete();
        }

	#region Классификатор
		
		/// <summary>
		/// Возвращает метакласс для текущего класса.
		/// </summary>
        public static new IRunTimeClass RunTimeClass()
		{
			// The metaclass is looked up by CLR type on every call, and each Attribute/Role
			// property below calls this again. Cache the member in a local when it is used in a
			// loop.
			return (IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SimilarCharactersData));
		}
		/// <summary>Создает runtime объект для атрибута SourceSymbol</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeSourceSymbol { get => (IRunTimeAttribute)SimilarCharactersData.RunTimeClass().AllMembers[0]; }
		/// <summary>Создает runtime объект для атрибута SimilarSymbol</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeSimilarSymbol { get => (IRunTimeAttribute)SimilarCharactersData.RunTimeClass().AllMembers[1]; }
		/// <summary>Создает runtime объект для роли SimilarCharactersTable</summary>
		/// <returns>IRunTimeRole</returns>
		public static new IRunTimeRole RoleSimilarCharactersTable { get => (IRunTimeRole)SimilarCharactersData.RunTimeClass().AllMembers[2]; }
	#endregion

	#region Members

		/// <summary>
		/// Похожий символ
		/// </summary>
		/// <value>string</value>
		public new string SimilarSymbol
		{ 
			get 
			{ 
				// The attribute comes from AllMembers[1] of the metaclass. If the model reorders
				// its members, this cast to string reads a different attribute or fails.
				return (string)GetMemberValue(AttributeSimilarSymbol);
			} 
			set 
			{ 
				SetMemberValue(AttributeSimilarSymbol, value);
			} 
		}
		/// <summary>
		/// Исходный символ
		/// </summary>
		/// <value>string</value>
		public new string SourceSymbol
		{ 
			get 
			{ 
				// SourceSymbol is AllMembers[0], declared after SimilarSymbol here. Property order
				// in this file does not follow the index order.
				return (string)GetMemberValue(AttributeSourceSymbol);
			} 
			set 
			{ 
				SetMemberValue(AttributeSourceSymbol, value);
			} 
		}
		/// <summary>
		/// Таблица похожих символов
		/// </summary>
		/// <value>ISimilarCharactersTableData</value>
		public new ISimilarCharactersTableData SimilarCharactersTable
		{ 
			get 
			{ 
				// The role index 2 matches RoleSimilarCharactersTable in
				// ISimilarCharactersDataProxy, which reads the interface rather than the class.
				// Both indexes must change together if the model changes.
				return (ISimilarCharactersTableData)GetMemberValue(RoleSimilarCharactersTable);
			} 
			set 
			{ 
				// Assigning the owning table goes through the role, so the object becomes part of
				// that table's AllSimilarCharacters collection as the relation defines it.
				SetMemberValue(RoleSimilarCharactersTable, value);
			} 
		}
#region Member Methods
#endregion
	#endregion
	}
}
