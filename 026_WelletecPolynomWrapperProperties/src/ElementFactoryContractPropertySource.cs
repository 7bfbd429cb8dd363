/*
 * Wraps a runtime-model object that pairs an element factory with the contract property source
 * used for the location field value. The runtime class is looked up by this CLR type on every
 * access, and each role is taken by its position in that class's AllMembers list. The instance
 * properties then read and write values through the inherited GetMemberValue and SetMemberValue,
 * keyed by those roles.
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
	public class ElementFactoryContractPropertySource : CoreObject, IElementFactoryContractPropertySource
	{
		 /// <summary>
		 /// Protected, so only subclasses can construct this directly. Every argument goes to the
		 /// base unchanged, and the defaults give a persistent object in the formed state.
		 /// </summary>
		 protected ElementFactoryContractPropertySource(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.ObjectStateFormed)
			: base(objectManager, cls, identifier, storageType, state)
		{

		}

        /// <summary>
        /// Удаление объекта 
        /// </summary>
        public  void Delete()
        {
            // Exposes the inherited PrivateDelete as a public call.
            PrivateDelete();
        }


		/// <summary>Атрибут: {RunTimeClass}</summary>
		public static IRunTimeClass RunTimeClass()
		{
			// Nothing is cached here, so each role getter repeats this lookup. The cast throws if
			// the classifier found for this type is not an IRunTimeClass.
			return
				(IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ElementFactoryContractPropertySource));
		}


		
		/// <summary>Элемент роли: Фабрика элементов</summary>
		 public static IRunTimeRole RoleElementFactory
		 {
			 // The role is taken by position: index 0 must be the element factory role in the
			 // model. If the model's member order changes, this returns a different member, or the
			 // cast fails.
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; }
		 }

		/// <summary>Элемент роли: Источник свойств контракта для значения поля "Местоположение"</summary>
		 public static IRunTimeRole RoleLocationContractPropertySource
		 {
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; }
		 }

		/// <summary>Элемент роли: Фабрика элементов</summary>
		public IElementFactoryData ElementFactory
		{
			get 
			{ 
				// The cast throws if the stored value is not an IElementFactoryData.
				return (IElementFactoryData)GetMemberValue(RoleElementFactory); 
			}
			set
			{ 
				SetMemberValue(RoleElementFactory, value); 
			}
		}

		/// <summary>Элемент роли: Источник свойств контракта для значения поля "Местоположение"</summary>
		public IContractPropertySourceData LocationContractPropertySource
		{
			get 
			{ 
				return (IContractPropertySourceData)GetMemberValue(RoleLocationContractPropertySource); 
			}
			set
			{ 
				SetMemberValue(RoleLocationContractPropertySource, value); 
			}
		}

	}
}
