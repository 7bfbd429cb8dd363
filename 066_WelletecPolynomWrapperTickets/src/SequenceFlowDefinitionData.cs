/*
 * Wraps a stored sequence flow item of a business process definition and gives typed access to its
 * command name and command icon code. Static accessors resolve the runtime class for this type and
 * select members from AllMembers by position. Positions 0 to 6 carry the same names as in the
 * event wrappers, and 7 and 8 are the two command attributes. The instance properties pass those
 * attributes to the inherited member getter and setter and cast the result.
 */
#region File SequenceFlowDefinitionData.cs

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
    /// Последовательность.
    /// </summary>
    public class SequenceFlowDefinitionData : BusinessProcessItemDefinitionData, ISequenceFlowDefinitionData
    {
        #region .Protected part .Ctors

        /// <summary>
        /// Protected, so outside code cannot use new. Every argument goes unchanged to the base,
        /// and omitted ones default to Persistent storage and the New state.
        /// </summary>
        protected SequenceFlowDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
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
            // Resolves by this concrete type. If the result is not a runtime class, the as cast
            // yields null, and each AllMembers read below then throws NullReferenceException.
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SequenceFlowDefinitionData)) as IRunTimeClass;
        }

        #endregion
        #region .AttributeOptions

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeOptions
        {
            // Index 0 is the options attribute and index 1 the realizations role, the same layout
            // as in the event wrappers. These indices are fixed, so the model must keep this
            // member order.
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
            // Index 2 is the previous-node role and index 3 the next-node role, reversed from the
            // order of the two ends on the link class itself.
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
            // Indices 4 and 5 lead to the link objects joining this flow to its neighbours. This
            // class declares no typed property for them.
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
        #region .AttributeCommandName

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeCommandName
        {
            // Index 7 is the command name and index 8 the icon code. Both are typed properties
            // below, declared there in reverse order.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[7]; }
        }

        #endregion
        #region .AttributeCommandIconCode

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeCommandIconCode
        {
            // Index 8 is the last one used, so the runtime class needs at least nine members.
            // Otherwise reading it throws an out-of-range error.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[8]; }
        }

        #endregion
        #region CommandIconCode
        /// <summary>
        /// Предопределенный параметр. Read-write.
        /// </summary>
        public int CommandIconCode
        {
            // Unboxing needs a boxed int exactly. A null stored value throws
            // NullReferenceException and any other boxed numeric type throws InvalidCastException.
            get { return (int)GetMemberValue(AttributeCommandIconCode); }
            set { SetMemberValue(AttributeCommandIconCode, value); }
        }
        #endregion
        #region CommandName
        /// <summary>
        /// Предопределенный параметр. Read-write.
        /// </summary>
        public string CommandName
        {
            // Null passes through unchanged. A stored value that is not a string throws
            // InvalidCastException.
            get { return (string)GetMemberValue(AttributeCommandName); }
            set { SetMemberValue(AttributeCommandName, value); }
        }
        #endregion


        #endregion
    }
}

#endregion
