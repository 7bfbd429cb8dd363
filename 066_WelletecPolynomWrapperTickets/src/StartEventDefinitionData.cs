/*
 * Wraps a stored start event of a business process definition and exposes the one process
 * definition it belongs to. Static accessors resolve the runtime class for this type and pick
 * members from AllMembers by fixed index. Indices 0 to 6 share their names with the finish event
 * and sequence flow wrappers, and index 7 is the owning definition role. The instance property
 * passes that role to the inherited getter and setter and casts the result.
 */
#region File StartEventDefinitionData.cs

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
    /// Событие-начало.
    /// </summary>
    public class StartEventDefinitionData : EventDefinitionData, IStartEventDefinitionData
    {
        #region .Protected part .Ctors

        /// <summary>
        /// Protected, so outside code cannot use new. Arguments reach the base unchanged, and
        /// omitted ones default to Persistent storage and the New state.
        /// </summary>
        protected StartEventDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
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
            // The lookup runs again for each call. A classifier that is not a runtime class
            // becomes null, and every accessor below then throws NullReferenceException on
            // AllMembers.
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(StartEventDefinitionData)) as IRunTimeClass;
        }

        #endregion
        #region .AttributeOptions

        /// <summary>
        /// Получение мета описания Атрибут 
        /// </summary>
        public static IRunTimeAttribute AttributeOptions
        {
            // Index 0 is options and index 1 realizations, the same positions as in the sibling
            // item wrappers.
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
            // Index 2 is previous nodes and index 3 next nodes. The model must keep this order, or
            // the casts bind the wrong role.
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
            // Indices 4 and 5 reach the link objects joining this event to its neighbours. No
            // typed property for them is declared here.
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
            // Index 6 is the lane role, the last position shared with the other item wrappers.
            get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
        }

        #endregion
        #region .RoleBusinessProcessDefinition

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleBusinessProcessDefinition
        {
            // Here the process definition sits at index 7, while the finish event wrapper reads it
            // from index 12. Each class must therefore use its own accessor.
            get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; }
        }

        #endregion
        #region BusinessProcessDefinition
        /// <summary>
        /// Единственный. Read-write.
        /// </summary>
        public IBusinessProcessDefinitionData BusinessProcessDefinition
        {
            // Holds a single process definition. A stored value of another type throws
            // InvalidCastException, and null comes back as null.
            get { return (IBusinessProcessDefinitionData)GetMemberValue(RoleBusinessProcessDefinition); }
            set { SetMemberValue(RoleBusinessProcessDefinition, value); }
        }
        #endregion


        #endregion
    }
}

#endregion
