/*
 * Abstract base for row property value wrappers, exposing the runtime-model class and its member
 * descriptors. Each static accessor calls RunTimeClass() afresh and picks a descriptor by its
 * position in AllMembers, so the indexes 0 to 3 must follow the member order of that runtime
 * class.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Properties;

namespace Welletec.Polynom.Wrapper.Properties
{
	public abstract class RowPropertyValueData : PropValueData, IRowPropertyValueData
	{
		/// <summary>
		/// Protected, so only derived wrappers construct it; every argument passes unchanged to
		/// PropValueData, with persistent storage and actual state as defaults.
		/// </summary>
		protected RowPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Actual)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		public static IRunTimeClass RunTimeClass()
		{
			// The lookup is keyed by RowPropertyValueData itself, so derived classes get this
			// classifier here, not their own.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RowPropertyValueData));
		}

		/// <summary>
		/// Хэш-код
		/// </summary>
		public static IRunTimeAttribute AttributeHash { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; } }
		/// <summary>
		/// Определение св-ва
		/// </summary>
		public static IRunTimeRole RolePropDef { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }
		/// <summary>
		/// Значения атрибутов (число, тип, дата и т д)
		/// </summary>
		public static IRunTimeRole RoleDirectPropValues { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
		/// <summary>
		/// Обратная сторона (контрактный реализующий объект)
		/// </summary>
		public static IRunTimeRole RoleContractPropValues { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; } }
	}
}
