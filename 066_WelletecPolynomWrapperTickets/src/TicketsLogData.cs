using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Wrapper.Properties;

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    ///Журнал регистрации тикетов по категории
    ///</summary>
	public class TicketsLogData : CoreObject, ITicketsLogData 
	{
		/// <summary>
		///Конструктор CoreObject
		///</summary>
		/// <param name="objectManager">Менеджер объектов</param>		
		/// <param name="cls">Класс объекта</param>		
		/// <param name="identifier">Идентификатор объекта</param>		
		/// <param name="storageType">Тип хранения</param>		
		/// <param name="state">Состояние объекта</param>		
		protected TicketsLogData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}		
		
		/// <summary>
		/// Процедура для операции Удалить
		/// </summary>
        public void Delete()
        {
			PrivateDelete();
        }
		
		/// <summary>
		/// RunTimeClass свойство 
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// Resolves the classifier for TicketsLogData; the two positional accessors below rely
			// on its member order.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketsLogData));			
		} 
		
        /// <summary>
        /// Роль для Records
        /// </summary>		
        public static IRunTimeRole RoleRecords
        {
            get
            {
                // Index 0 must stay the Records role; member order in the model defines this
                // binding.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }
		
        /// <summary>
        /// Роль для ClassificationItem
        /// </summary>		
        public static IRunTimeRole RoleClassificationItem
        {
            get
            {
                // Index 1 must stay the ClassificationItem role, which ties the log to one
                // classification category.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }
		
		
        /// <summary>
        /// Элемент классификации
        /// </summary>		
        public IClassificationItemData ClassificationItem
        {
            get
            {
                // The cast assumes an IClassificationItemData or null is stored for this role.
                return (IClassificationItemData)GetMemberValue(RoleClassificationItem);
            }
            set
            {
                SetMemberValue(RoleClassificationItem, value);
            }
        }
		
		
        /// <summary>
        /// Коллекция Records
        /// </summary>	
        public ICoreObjectWrapperCollection<ITicketsLogRecordData> Records
        {
            get
            {
                // Read-only: the records are added and removed through the returned collection,
                // not by replacing it.
                return (ICoreObjectWrapperCollection<ITicketsLogRecordData>)GetMemberValue(RoleRecords);
            }
        }
		
	} //TicketsLogData
}
