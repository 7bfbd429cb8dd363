/*
 * Defines typed wrappers over generic core objects for business process item definitions: an
 * abstract base item, a user task, a gateway and an abstract event. Each class finds its runtime
 * class by its own CLR type and reads its model members by position in that class's AllMembers
 * list. Typed properties pass those members to GetMemberValue and SetMemberValue, so every read
 * and write goes through the core object store. Links between items are separate relation objects,
 * which the base class creates, finds and deletes by role.
 */
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;

namespace Welletec.Polynom.Wrapper.Tickets;

        /// <summary>
        /// A user task keeps the base item's members at positions 0 to 6 and adds its own
        /// attributes at positions 7 to 12 of its runtime class.
        /// </summary>
        public class UserTaskDefinitionData :BusinessProcessItemDefinitionData, IUserTaskDefinitionData
        {
            
            /// <summary>
            /// Protected, so outside code cannot construct it with new. All arguments, including
            /// the Persistent defaults, go to the base constructor unchanged.
            /// </summary>
            protected UserTaskDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persistent) 
                : base(objectManager, cls, identifier, storageType, state)
            {
            }

            

            #region ClassRepresentation
        
            
            public static IRunTimeClass RunTimeClass()
            {
                // The lookup key is this exact type, so this returns the user task's classifier,
                // not the base class's. The feature accessors below depend on this.
                return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UserTaskDefinitionData));
            }
        
            #region Features
            
            
            /// <summary>
            /// Redeclared with new so that UserTaskDefinitionData.AttributeOptions indexes the user
            /// task's member list rather than the base one. It only works while positions 0 to 6
            /// keep the same order in every subclass. A member at the wrong position makes the cast
            /// throw InvalidCastException or returns the wrong member.
            /// </summary>
            public new static IRunTimeAttribute AttributeOptions => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            
            
            public new static IRunTimeRole RoleRealizations => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            
            
            public new static IRunTimeRole RolePrevNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            
            
            public new static IRunTimeRole RoleNextNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            
            
            /// <summary>
            /// Each accessor calls RunTimeClass() on every access; nothing here keeps the result.
            /// </summary>
            public new static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            
            
            public new static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
            
            
            public new static IRunTimeRole RoleLane => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
            
            
            /// <summary>
            /// Positions 7 and up belong to this class alone, so these accessors have no new
            /// modifier.
            /// </summary>
            public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];
            
            
            public static IRunTimeAttribute AttributeInputCommandName => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];
            
            
            public static IRunTimeAttribute AttributeInputEventHeaderFoundation => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[9];
            
            
            public static IRunTimeAttribute AttributeInputStatusValue => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[10];
            
            
            public static IRunTimeAttribute AttributeInputNotificationHeader => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[11];
            
            
            /// <summary>
            /// The icon code is at position 12, after the input attributes. Property order in Data
            /// access does not follow member order; only the index matters.
            /// </summary>
            public static IRunTimeAttribute AttributeInputCommandIconCode => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[12];
        
            #endregion

            #endregion

            #region Data access
        
            
            public string Name
            {
                // A string cast of the stored object, so a null stored value comes back as null.
                get => (string)this.GetMemberValue(AttributeName);
                set => this.SetMemberValue(AttributeName, value);
            }
            
            
            public int InputCommandIconCode
            {
                // Unboxes to int. If the stored value is null, this throws NullReferenceException;
                // a boxed value of another numeric type throws InvalidCastException.
                get => (int)this.GetMemberValue(AttributeInputCommandIconCode);
                set => this.SetMemberValue(AttributeInputCommandIconCode, value);
            }
            
            
            public string InputCommandName
            {
                get => (string)this.GetMemberValue(AttributeInputCommandName);
                set => this.SetMemberValue(AttributeInputCommandName, value);
            }
            
            
            public string InputEventHeaderFoundation
            {
                get => (string)this.GetMemberValue(AttributeInputEventHeaderFoundation);
                set => this.SetMemberValue(AttributeInputEventHeaderFoundation, value);
            }
            
            
            public string InputNotificationHeader
            {
                get => (string)this.GetMemberValue(AttributeInputNotificationHeader);
                set => this.SetMemberValue(AttributeInputNotificationHeader, value);
            }
            
            
            public TicketStatus InputStatusValue
            {
                // The value is stored as int. It is unboxed as int, reinterpreted as uint, then
                // converted to the enum, so a stored -1 reads as 4294967295 before the enum
                // conversion.
                get => (TicketStatus)(uint)(int)this.GetMemberValue(AttributeInputStatusValue);
                // This is the reverse chain: enum to uint to int. A value above int.MaxValue is
                // stored as a negative int, for example 4294967295 becomes -1, and the getter
                // restores it unchanged.
                set => this.SetMemberValue(AttributeInputStatusValue, (int)(uint)value);
            }

        #endregion 
        }

        /// <summary>
        /// A gateway has only the base item's seven members. It redeclares their accessors so that
        /// they resolve against the gateway's own classifier, and its Data access region adds no
        /// properties.
        /// </summary>
        public class GatewayDefinitionData :BusinessProcessItemDefinitionData, IGatewayDefinitionData
        {
            
            /// <summary>
            /// Forwards every argument unchanged to the base constructor.
            /// </summary>
            protected GatewayDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persistent) 
                : base(objectManager, cls, identifier, storageType, state)
            {
            }

            

            #region ClassRepresentation
        
            
            public static IRunTimeClass RunTimeClass()
            {
                // Keyed by GatewayDefinitionData, so the lookups below read the gateway's member
                // list.
                return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GatewayDefinitionData));
            }
        
            #region Features
            
            
            /// <summary>
            /// Same position rule as the base: index 0 must be Options in the gateway's member
            /// list.
            /// </summary>
            public new static IRunTimeAttribute AttributeOptions => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            
            
            public new static IRunTimeRole RoleRealizations => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            
            
            public new static IRunTimeRole RolePrevNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            
            
            public new static IRunTimeRole RoleNextNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            
            
            public new static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            
            
            public new static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
            
            
            public new static IRunTimeRole RoleLane => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
        
            #endregion

            #endregion

            #region Data access
        

            #endregion 
        }

        /// <summary>
        /// Abstract root of the item hierarchy. It holds the Options flags, the lane, and the next
        /// and previous links, all read and written through member lookups on CoreObject.
        /// </summary>
        public abstract class BusinessProcessItemDefinitionData :CoreObject, IBusinessProcessItemDefinitionData
        {
            
            /// <summary>
            /// Protected constructor shared by all item kinds; it only forwards to CoreObject.
            /// </summary>
            protected BusinessProcessItemDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persistent) 
                : base(objectManager, cls, identifier, storageType, state)
            {
            }

            
            /// <summary>Удалить объект</summary>
            public new void Delete()
            {
                // Hides CoreObject.Delete with new instead of overriding it, so this runs only
                // when the call is made through this type or a subclass. A call through a
                // CoreObject reference still reaches the base method.
                this.PrivateDelete();
            }

            #region ClassRepresentation
        
            
            public static IRunTimeClass RunTimeClass()
            {
                // Abstract classes still have a classifier of their own, found by their type.
                return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BusinessProcessItemDefinitionData));
            }
        
            #region Features
            
            
            /// <summary>
            /// Positions 0 to 6 are, in order: options, realizations, previous nodes, next nodes,
            /// the two relation collections, and the lane. Subclasses repeat the same indexes.
            /// </summary>
            public new static IRunTimeAttribute AttributeOptions => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            
            
            public new static IRunTimeRole RoleRealizations => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            
            
            public new static IRunTimeRole RolePrevNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            
            
            public new static IRunTimeRole RoleNextNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            
            
            /// <summary>
            /// Index 4 is the role holding the link objects themselves, not the linked items. Index
            /// 3 holds the items.
            /// </summary>
            public new static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            
            
            public new static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
            
            
            public new static IRunTimeRole RoleLane => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
        
            #endregion

            #endregion

            #region Data access
        
            
            public BusinessProcessItemDefinitionOptions Options
            {
                // Uses the same int to uint to enum chain as the user task status, so the stored
                // int keeps the flag bit pattern.
                get => (BusinessProcessItemDefinitionOptions)(uint)(int)this.GetMemberValue(AttributeOptions);
                // A flag combination with the top bit set is stored as a negative int and reads
                // back unchanged.
                set => this.SetMemberValue(AttributeOptions, (int)(uint)value);
            }
        

            #region Связи и дорожка
            
            /// <summary>Коллекция отношений с последующими узлами</summary>
            public ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionNextNodesToPrevNodesData> BusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes
            {
                get 
                {
                    // Returns the relation objects on the next side. The cast throws
                    // InvalidCastException if the member's value is not this collection type.
                    return (ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionNextNodesToPrevNodesData>)this.GetMemberValue(RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes);
                }
            }
            
            /// <summary>Коллекция отношений с предыдущими узлами</summary>
            public ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionNextNodesToPrevNodesData> BusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes
            {
                get 
                {
                    // The previous-side counterpart of the collection above, read from role index
                    // 5.
                    return (ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionNextNodesToPrevNodesData>)this.GetMemberValue(RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes);
                }
            }
            
            /// <summary>Дорожка</summary>
            public ILaneDefinitionData Lane
            {
                // The lane is a single-valued role, so it is read and written like an attribute.
                // It is cast straight to the lane interface.
                get => (ILaneDefinitionData)this.GetMemberValue(RoleLane);
                // Setting the lane goes through SetMemberValue on the role, just as attributes do.
                set => this.SetMemberValue(RoleLane, value);
            }

            #endregion
            
            #region Последующих узлов
            /// <summary>Коллекция последующих узлов</summary>
            public ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionData> NextNodes
            {
                get 
                {
                    // Reads role index 3, which yields the linked items. The relation objects that
                    // join them are in the collection above.
                    return (ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionData>)this.GetMemberValue(RoleNextNodes);
                }
            }

            /// <summary>Установить отношение Последующих узлов</summary>
            public IBusinessProcessItemDefinitionNextNodesToPrevNodesData EnsureRoleNextNodes(IBusinessProcessItemDefinitionData obj)
            {
                // EnsureByRole's result is cast to the relation type. The caller gets the link
                // object that joins this item to obj, not obj itself.
                return (IBusinessProcessItemDefinitionNextNodesToPrevNodesData)this.EnsureByRole(RoleNextNodes, obj);
            }

            /// <summary>Получить отношение Последующих узлов</summary>
            public IBusinessProcessItemDefinitionNextNodesToPrevNodesData GetRoleNextNodes(IBusinessProcessItemDefinitionData obj)
            {
                // Looks up the link to obj without creating one. RemoveRoleNextNodes below treats
                // a null result as no link.
                return (IBusinessProcessItemDefinitionNextNodesToPrevNodesData)this.GetByRole(RoleNextNodes, obj);
            }

            /// <summary>Удалить отношение Последующих узлов</summary>
            public bool RemoveRoleNextNodes(IBusinessProcessItemDefinitionData obj)
            {
                // Removal first finds the link object. Only that link is deleted, so both items
                // stay in place.
                var relationObject = (IBusinessProcessItemDefinitionNextNodesToPrevNodesData)this.GetByRole(RoleNextNodes, obj);
                // With no link to obj, nothing changes and the method returns false.
                if (relationObject == null) return false;
                // Deletes the relation object through its own PrivateDelete. Then it returns true.
                relationObject.PrivateDelete();
                return true;
            }

            #endregion

            #region Предыдущих узлов
            /// <summary>Коллекция предыдущих узлов</summary>
            public ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionData> PrevNodes
            {
                get 
                {
                    return (ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionData>)this.GetMemberValue(RolePrevNodes);
                }
            }

            /// <summary>Установить отношение Предыдущих узлов</summary>
            public IBusinessProcessItemDefinitionNextNodesToPrevNodesData EnsureRolePrevNodes(IBusinessProcessItemDefinitionData obj)
            {
                // Same as EnsureRoleNextNodes but through the previous-nodes role. The result is
                // still the shared next-to-previous relation type.
                return (IBusinessProcessItemDefinitionNextNodesToPrevNodesData)this.EnsureByRole(RolePrevNodes, obj);
            }

            /// <summary>Получить отношение Предыдущих узлов</summary>
            public IBusinessProcessItemDefinitionNextNodesToPrevNodesData GetRolePrevNodes(IBusinessProcessItemDefinitionData obj)
            {
                // Returns the link object or null, the same way as GetRoleNextNodes.
                return (IBusinessProcessItemDefinitionNextNodesToPrevNodesData)this.GetByRole(RolePrevNodes, obj);
            }

            /// <summary>Удалить отношение Предыдущих узлов</summary>
            public bool RemoveRolePrevNodes(IBusinessProcessItemDefinitionData obj)
            {
                // Mirrors RemoveRoleNextNodes through the previous-nodes role. It returns false
                // when there is no link, and otherwise deletes that link and returns true.
                var relationObject = (IBusinessProcessItemDefinitionNextNodesToPrevNodesData)this.GetByRole(RolePrevNodes, obj);
                if (relationObject == null) return false;
                relationObject.PrivateDelete();
                return true;
            }

            #endregion

            #region Реализации
            /// <summary>Имя роли реализаций в модели.</summary>
            public const string RealizationsRTEName = "Realizations";

            /// <summary>Коллекция реализаций</summary>
            public ICoreObjectWrapperCollection<IBusinessProcessItemData> Realizations
            {
                get 
                {
                    // Reads role index 1 and casts to a collection of process item data, not
                    // definitions.
                    return (ICoreObjectWrapperCollection<IBusinessProcessItemData>)this.GetMemberValue(RoleRealizations);
                }
            }

            #endregion
        

        #endregion 
        }

        /// <summary>
        /// Abstract event definition with no members of its own; it only rebinds the base accessors
        /// to its own classifier.
        /// </summary>
        public abstract class EventDefinitionData :BusinessProcessItemDefinitionData, IEventDefinitionData
        {
            
            /// <summary>
            /// Forwards every argument to the base item constructor.
            /// </summary>
            protected EventDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persistent) 
                : base(objectManager, cls, identifier, storageType, state)
            {
            }

            

            #region ClassRepresentation
        
            
            public static IRunTimeClass RunTimeClass()
            {
                // Keyed by EventDefinitionData. A concrete event subclass that looks up its own
                // type would get a different classifier.
                return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EventDefinitionData));
            }
        
            #region Features
            
            
            /// <summary>
            /// Index 0 must still be Options in the event class's member list, or this cast fails.
            /// </summary>
            public new static IRunTimeAttribute AttributeOptions => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            
            
            public new static IRunTimeRole RoleRealizations => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            
            
            public new static IRunTimeRole RolePrevNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            
            
            public new static IRunTimeRole RoleNextNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            
            
            public new static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            
            
            public new static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
            
            
            public new static IRunTimeRole RoleLane => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
        
            #endregion

            #endregion

            #region Data access
        

            #endregion 
        }
