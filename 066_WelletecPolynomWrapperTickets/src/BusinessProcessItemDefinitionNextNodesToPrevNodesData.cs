/*
 * Wraps one stored link object that joins two business process items, holding a single item at
 * each end. Static accessors resolve the runtime class for this exact type and pick its roles from
 * AllMembers by position. The instance properties pass those roles to the inherited GetMemberValue
 * and SetMemberValue calls and only cast the result. Delete hands removal to the inherited
 * PrivateDelete.
 */
#region File BusinessProcessItemDefinitionNextNodesToPrevNodesData.cs

#region Using

using System;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

#endregion

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    /// Связь "Элемент бизнес-процесса->Предыдущий элемент бизнес-процесса"
    /// </summary>
    public class BusinessProcessItemDefinitionNextNodesToPrevNodesData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, IBusinessProcessItemDefinitionNextNodesToPrevNodesData
    {
        #region .Protected part .Ctors

        /// <summary>
        /// Protected, so outside code cannot create instances with new. All five arguments go
        /// straight to the base, and omitted ones default to Persistent storage and the New state.
        /// </summary>
        protected BusinessProcessItemDefinitionNextNodesToPrevNodesData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
                        : base(objectManager, cls, identifier, storageType, state) { }
        #endregion



        #region .Public .Methods
        #endregion

        #region .Public part
        #region Delete()
        /// <summary>
        ///  Удаление объекта
        /// </summary>
        public void Delete()
        {
            // This is the public entry to removal. It adds no checks of its own, so any rule about
            // the two linked items is left to the inherited PrivateDelete.
            this.PrivateDelete();
        }
        #endregion
        #region RunTimeClass

        /// <summary>
        /// Получение соответствующего класса из модели времени выполнения
        /// </summary>
        /// <returns>Класс из модели времени выполнения</returns>
        public static IRunTimeClass RunTimeClass()
        {
            // Looks up the metadata again on every call. The as cast gives null if the classifier
            // found is not a runtime class, and each role accessor below would then fail with
            // NullReferenceException when it reads AllMembers.
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BusinessProcessItemDefinitionNextNodesToPrevNodesData)) as IRunTimeClass;
        }

        #endregion
        #region .RoleNextNodes

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleNextNodes
        {
            // Index 0 of AllMembers must be the next-node role and index 1 the previous-node role.
            // If the model orders its members differently, the cast throws InvalidCastException or
            // binds the wrong role without any error.
            get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; }
        }

        #endregion
        #region .RolePrevNodes

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RolePrevNodes
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; }
        }

        #endregion
        #region NextNodes
        /// <summary>
        /// Единственный. Read-write.
        /// </summary>
        public IBusinessProcessItemDefinitionData NextNodes
        {
            // Both ends hold a single item. A stored value of another type makes this cast throw,
            // while null comes back as null.
            get { return (IBusinessProcessItemDefinitionData)GetMemberValue(RoleNextNodes); }
            set { SetMemberValue(RoleNextNodes, value); }
        }
        #endregion
        #region PrevNodes
        /// <summary>
        /// Единственный. Read-write.
        /// </summary>
        public IBusinessProcessItemDefinitionData PrevNodes
        {
            get { return (IBusinessProcessItemDefinitionData)GetMemberValue(RolePrevNodes); }
            set { SetMemberValue(RolePrevNodes, value); }
        }
        #endregion


        #endregion
    }
}

#endregion
