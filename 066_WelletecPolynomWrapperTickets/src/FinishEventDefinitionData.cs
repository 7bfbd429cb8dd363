/*
 * Wraps a stored finish event of a business process definition and gives typed access to its input
 * values: command name, icon code, event header, notification header and ticket status, plus the
 * owning process definition. Every static accessor resolves the runtime class for this type and
 * picks a member from AllMembers by a fixed position. Positions 0 to 6 carry the same names as in
 * the start event and sequence flow wrappers. The instance properties hand those metadata objects
 * to the inherited GetMemberValue and SetMemberValue, so storage is left to the base object and
 * this class only converts types.
 */
#region File FinishEventDefinitionData.cs

#region Using

using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Notifications;

#endregion

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    /// Событие-конец.
    /// </summary>
    public class FinishEventDefinitionData : EventDefinitionData, IFinishEventDefinitionData
    {
        #region .Protected part .Ctors

        /// <summary>
        /// Protected, so outside code cannot call new on this type. Arguments pass unchanged to the
        /// base, and omitted ones default to Persistent storage and the New state.
        /// </summary>
        protected FinishEventDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
                        : base(objectManager, cls, identifier, storageType, state) { }

        #endregion
        #region .Public part
        #region RunTimeClass

        /// <summary>
        /// Получение соответствующего класса из модели времени выполнения
        /// </summary>
        /// <returns>Класс из модели времени выполнения</returns>
        public static IRunTimeClass RunTimeClass()
        {
            // Resolves by this concrete type, not the base event type, so the indices below refer
            // to this class's own member list. A non-class result becomes null, and every accessor
            // that reads AllMembers then throws NullReferenceException.
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(FinishEventDefinitionData)) as IRunTimeClass;
        }

        #endregion
        #region .AttributeOptions

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeOptions
        {
            // Positions 0 to 6 have the same names and indices in all three item wrappers shown.
            // Positions from 7 on differ per wrapper, so copying an index between classes is not
            // safe.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
        }

        #endregion
        #region .RoleRealizations

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleRealizations
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; }
        }

        #endregion
        #region .RolePrevNodes

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RolePrevNodes
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
        }

        #endregion
        #region .RoleNextNodes

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleNextNodes
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
        }

        #endregion
        #region .RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes
        {
            // Indices 4 and 5 are roles leading to the link objects that join this item to its
            // neighbours. This class declares no typed property for them.
            get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
        }

        #endregion
        #region .RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
        }

        #endregion
        #region .RoleLane

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleLane
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
        }

        #endregion
        #region .AttributeInputCommandName

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeInputCommandName
        {
            // The five input attributes occupy indices 7 to 11 in this order. The typed properties
            // further down are declared in a different order, so match them by name, not by
            // position.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[7]; }
        }

        #endregion
        #region .AttributeInputEventHeaderFoundation

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeInputEventHeaderFoundation
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[8]; }
        }

        #endregion
        #region .AttributeInputStatusValue

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeInputStatusValue
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[9]; }
        }

        #endregion
        #region .AttributeInputNotificationHeader

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeInputNotificationHeader
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[10]; }
        }

        #endregion
        #region .AttributeInputCommandIconCode

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeInputCommandIconCode
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[11]; }
        }

        #endregion
        #region .RoleBusinessProcessDefinition

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleBusinessProcessDefinition
        {
            // Index 12 is the last one used, so the runtime class must have at least 13 members.
            // Otherwise this getter throws an out-of-range error when the list is read.
            get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; }
        }

        #endregion
        #region InputCommandIconCode
        /// <summary>
        /// Предопределенный параметр. Read-write.
        /// </summary>
        public int InputCommandIconCode
        {
            // Unboxing to int needs a boxed int exactly. A null stored value throws
            // NullReferenceException and a boxed long throws InvalidCastException, rather than
            // either giving 0.
            get { return (int)GetMemberValue(AttributeInputCommandIconCode); }
            set { SetMemberValue(AttributeInputCommandIconCode, value); }
        }
        #endregion
        #region InputCommandName
        /// <summary>
        /// Предопределенный параметр. Read-write.
        /// </summary>
        public string InputCommandName
        {
            // A null stored value passes through as null. A non-string value throws
            // InvalidCastException.
            get { return (string)GetMemberValue(AttributeInputCommandName); }
            set { SetMemberValue(AttributeInputCommandName, value); }
        }
        #endregion
        #region InputEventHeaderFoundation
        /// <summary>
        /// Предопределенный параметр. Read-write.
        /// </summary>
        public string InputEventHeaderFoundation
        {
            get { return (string)GetMemberValue(AttributeInputEventHeaderFoundation); }
            set { SetMemberValue(AttributeInputEventHeaderFoundation, value); }
        }
        #endregion
        #region InputNotificationHeader
        /// <summary>
        /// Предопределенный параметр. Read-write.
        /// </summary>
        public string InputNotificationHeader
        {
            get { return (string)GetMemberValue(AttributeInputNotificationHeader); }
            set { SetMemberValue(AttributeInputNotificationHeader, value); }
        }
        #endregion
        #region InputStatusValue
        /// <summary>
        /// Предопределенный параметр. Read-write.
        /// </summary>
        public TicketStatus InputStatusValue
        {
            // The status is stored as an int and read back through uint. For example, a stored 5
            // becomes uint 5 and then the status whose number is 5. In an unchecked context, a
            // stored -2147483648 becomes uint 2147483648 before the enum cast.
            get { return (TicketStatus)(uint)(int)GetMemberValue(AttributeInputStatusValue); }
            // Mirrors the getter so a round trip keeps the number. For example, a status numbered
            // 2147483648 is stored as int -2147483648 in an unchecked context, and the getter's
            // uint cast restores 2147483648.
            set { SetMemberValue(AttributeInputStatusValue, (int)(uint)value); }
        }
        #endregion
        #region BusinessProcessDefinition
        /// <summary>
        /// Единственный. Read-write.
        /// </summary>
        public IBusinessProcessDefinitionData BusinessProcessDefinition
        {
            // Holds a single process definition, read and written through the role at index 12.
            get { return (IBusinessProcessDefinitionData)GetMemberValue(RoleBusinessProcessDefinition); }
            set { SetMemberValue(RoleBusinessProcessDefinition, value); }
        }
        #endregion


        #endregion
    }
}

#endregion
