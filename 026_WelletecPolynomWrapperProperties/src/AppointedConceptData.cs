/*
 * Wraps a runtime-model object of the AppointedConceptData metaclass and exposes its attributes
 * and roles as typed properties. Each static descriptor accessor resolves the metaclass through
 * RunTimeModelManagerFactory and takes an entry from AllMembers by fixed position. The instance
 * properties pass those descriptors to GetMemberValue and SetMemberValue inherited from
 * CoreObject. The many-valued CustomizedConceptAppointing role is reached through link objects of
 * type IOverlappedAppointedConceptData, and the Ensure, Get and Remove helpers work on those link
 * objects rather than on the related objects themselves.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <inheritdoc/>
    public class AppointedConceptData : CoreObject, IAppointedConceptData
    {
        
	    /// <inheritdoc/>
	    protected AppointedConceptData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
        // ReSharper restore RedundantBaseConstructorCall
            : base(objectManager, cls, identifier, storageType, state)
        {}
        
        /// <inheritdoc/>
        public void Delete()
        {
            // Forwards to the inherited PrivateDelete, the same call
            // RemoveRoleCustomizedConceptAppointing makes on a link object.
            PrivateDelete();
        }
        
        /// <summary>Получить метакласс</summary>
        public static IRunTimeClass RunTimeClass()
        {
    	    // The metaclass is looked up again on every call and not cached. If the classifier
    	    // registered for this type is not an IRunTimeClass, the as cast yields null, and every
    	    // static accessor below then throws NullReferenceException on AllMembers.
    	    return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(AppointedConceptData)) as IRunTimeClass;
        }

        /// <summary>Роль ConceptAppointing</summary>
        public static IRunTimeRole RoleConceptAppointing
        {
	        // Indices 0 to 6 must follow the metaclass member order: 0 ConceptAppointing, 1
	        // Concept, 2 to 4 the Boolean attributes, 5 and 6 the many-valued roles. If the entry
	        // at an index is of another kind, as returns null instead of throwing.
	        get { return RunTimeClass().AllMembers[0] as IRunTimeRole; }
        }
        
        /// <summary>Роль Concept</summary>
        public static IRunTimeRole RoleConcept
        {
	        get { return RunTimeClass().AllMembers[1] as IRunTimeRole; }
        }
        
        /// <summary>Роль-атрибут IsAutoAddToElements</summary>
        public static IRunTimeAttribute AttributeIsAutoAddToElements
        {
	        get { return RunTimeClass().AllMembers[2] as IRunTimeAttribute; }
        }
        
        /// <summary>Роль-атрибут IsInheritable</summary>
        public static IRunTimeAttribute AttributeIsInheritable
        {
	        get { return RunTimeClass().AllMembers[3] as IRunTimeAttribute; }
        }
        
        /// <summary>Роль-атрибут IsPredefined</summary>
        public static IRunTimeAttribute AttributeIsPredefined
        {
	        get { return RunTimeClass().AllMembers[4] as IRunTimeAttribute; }
        }
        
        /// <summary>Роль CustomizedConceptAppointing</summary>
        public static IRunTimeRole RoleCustomizedConceptAppointing
        {
	        get { return RunTimeClass().AllMembers[5] as IRunTimeRole; }
        }
        
        /// <summary>Роль OverlappedAppointedConceptData</summary>
        public static IRunTimeRole RoleOverlappedAppointedConceptData
        {
	        get { return RunTimeClass().AllMembers[6] as IRunTimeRole; }
        }

        /// <summary>Значение атрибута IsAutoAddToElements</summary>
        public Boolean IsAutoAddToElements
        {
            // The value is unboxed as Boolean, so a stored value of another type throws
            // InvalidCastException. IsInheritable and IsPredefined repeat the same get and set
            // through their descriptors.
            get { return (Boolean)GetMemberValue(AttributeIsAutoAddToElements); }
            set { SetMemberValue(AttributeIsAutoAddToElements, value); }
        }

        /// <summary>Значение атрибута IsInheritable</summary>
        public Boolean IsInheritable
        {
            get { return (Boolean)GetMemberValue(AttributeIsInheritable); }
            set { SetMemberValue(AttributeIsInheritable, value); }
        }

        /// <summary>Значение атрибута IsPredefined</summary>
        public Boolean IsPredefined
        {
            get { return (Boolean)GetMemberValue(AttributeIsPredefined); }
            set { SetMemberValue(AttributeIsPredefined, value); }
        }

        /// <summary>Объект по роли Concept</summary>
        public IConceptData Concept
        {
            // Single-valued role: the getter casts the related object to IConceptData, and
            // assigning replaces it through SetMemberValue.
            get { return (IConceptData)GetMemberValue(RoleConcept); }
            set { SetMemberValue(RoleConcept, value); }
        }

        /// <summary>Объект по роли ConceptAppointing</summary>
        public IConceptAppointerData ConceptAppointing
        {
            get { return (IConceptAppointerData)GetMemberValue(RoleConceptAppointing); }
            set { SetMemberValue(RoleConceptAppointing, value); }
        }

        /// <summary>Объекты по роли CustomizedConceptAppointing</summary>
        public ICoreObjectWrapperCollection<IConceptAppointerData> CustomizedConceptAppointing
        {
            // There is no setter, so membership of this role changes only through the link helpers
            // below and not by assigning a collection.
            get { return (ICoreObjectWrapperCollection<IConceptAppointerData>)GetMemberValue(RoleCustomizedConceptAppointing); }
        }

        /// <summary>Получить или создать связь по роли CustomizedConceptAppointing</summary>
        public IOverlappedAppointedConceptData EnsureRoleCustomizedConceptAppointing(IConceptAppointerData obj)
        {
            // The explicit cast throws InvalidCastException if EnsureByRole returns an object of
            // another type. A null result passes through the cast unchanged.
            return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedConceptAppointing, obj);
        }

        /// <summary>Получить связь по роли CustomizedConceptAppointing</summary>
        public IOverlappedAppointedConceptData GetRoleCustomizedConceptAppointing(IConceptAppointerData obj)
        {
            // This is the same lookup without Ensure, so the result can be null and callers must
            // check it, as the remove helper does.
            return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedConceptAppointing, obj);
        }

        /// <summary>Удалить связь по роли CustomizedConceptAppointing</summary>
        public bool RemoveRoleCustomizedConceptAppointing(IConceptAppointerData obj)
        {
            var overlapped = (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedConceptAppointing, obj);
            // A missing link is reported by returning false, not by throwing.
            if (overlapped == null)
                return false;
            // Only the link object is deleted; obj itself is not deleted.
            overlapped.PrivateDelete();
            return true;
        }

        /// <summary>Объекты по роли OverlappedAppointedConceptData</summary>
        public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData
        {
            // Yields the link objects themselves, whereas CustomizedConceptAppointing yields the
            // IConceptAppointerData ends.
            get { return (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)GetMemberValue(RoleOverlappedAppointedConceptData); }
        }
    }
}
