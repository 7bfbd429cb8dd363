/*
 * Wraps a runtime-model object that links a row of an element factory table to a contract property
 * source for a field value in that table. Roles are resolved by position in the AllMembers list of
 * the runtime class, which is looked up for this CLR type on each call. The two instance
 * properties read and write through the inherited member-value accessors, keyed by those roles.
 * The order in which the properties are declared has no effect; only the index each role getter
 * uses matters.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
	public class ElementFactoryTableContractPropertySource : CoreObject, IElementFactoryTableContractPropertySource
	{
		 /// <summary>
		 /// Protected, so only subclasses can construct this directly. All arguments go to the
		 /// base, with persistent storage and the formed state as defaults.
		 /// </summary>
		 protected ElementFactoryTableContractPropertySource(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.ObjectStateFormed)
			: base(objectManager, cls, identifier, storageType, state)
		{

		}

        /// <summary>
        /// Удаление объекта 
        /// </summary>
        public  void Delete()
        {
            // Makes the inherited PrivateDelete callable from outside.
            PrivateDelete();
        }


		/// <summary>Атрибут: {RunTimeClass}</summary>
		public static IRunTimeClass RunTimeClass()
		{
			// There is no caching here, so each role access pays for this lookup. The cast throws
			// if the classifier is not an IRunTimeClass.
			return
				(IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ElementFactoryTableContractPropertySource));
		}


		
		/// <summary>Элемент роли: Строка таблицы с фабрикой элементов</summary>
		 public static IRunTimeRole RoleElementFactoryTable
		 {
			 // Index 0 is the table-row role and index 1 is the property-source role. Swapping
			 // these indexes would silently swap the two properties below.
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; }
		 }

		/// <summary>Элемент роли: Источник свойств контракта для значения поля в таблице фабрики элементов</summary>
		 public static IRunTimeRole RoleCoreContractPropertySource
		 {
			 // This getter relies on the model listing the contract property source as its second
			 // member.
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; }
		 }

		/// <summary>Элемент роли: Источник свойств контракта для значения поля в таблице фабрики элементов</summary>
		public IContractPropertySourceData CoreContractPropertySource
		{
			get 
			{ 
				// The cast throws if the stored value is not an IContractPropertySourceData.
				return (IContractPropertySourceData)GetMemberValue(RoleCoreContractPropertySource); 
			}
			set
			{ 
				SetMemberValue(RoleCoreContractPropertySource, value); 
			}
		}

		/// <summary>Элемент роли: Строка таблицы с фабрикой элементов</summary>
		public IElementFactoryTableData ElementFactoryTable
		{
			get 
			{ 
				// Goes through RoleElementFactoryTable, so it reads member index 0.
				return (IElementFactoryTableData)GetMemberValue(RoleElementFactoryTable); 
			}
			set
			{ 
				SetMemberValue(RoleElementFactoryTable, value); 
			}
		}

	}
}
