/*
 * Wraps the runtime-model object that ties an IAppointedConceptData to an IConceptAppointerData
 * and carries an IsDisabled flag for that pairing. AppointedConceptData reaches these objects
 * through EnsureByRole and GetByRole and deletes them with PrivateDelete. Descriptors come from
 * the metaclass fetched through RunTimeModelManagerFactory and are indexed by position in
 * AllMembers. The instance properties read and write through CoreObject's member-value methods.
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
    public class OverlappedAppointedConceptData : CoreObject, IOverlappedAppointedConceptData
    {
        
	    /// <inheritdoc/>
	    protected OverlappedAppointedConceptData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
        // ReSharper restore RedundantBaseConstructorCall
            : base(objectManager, cls, identifier, storageType, state)
        {}
        
        /// <inheritdoc/>
        public void Delete()
        {
            // Forwards to the inherited PrivateDelete, which is also what AppointedConceptData
            // calls when it removes a link.
            PrivateDelete();
        }
        
        /// <summary>Получить метакласс</summary>
        public static IRunTimeClass RunTimeClass()
        {
    	    return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(OverlappedAppointedConceptData)) as IRunTimeClass;
        }

        /// <summary>Роль CustomizedAppointedConcept</summary>
        public static IRunTimeRole RoleCustomizedAppointedConcept
        {
	        // Index 0 and 1 are the two roles and index 2 is the IsDisabled attribute. If the
	        // metaclass order differs, these accessors return the wrong member or null.
	        get { return RunTimeClass().AllMembers[0] as IRunTimeRole; }
        }
        
        /// <summary>Роль CustomizedConceptAppointing</summary>
        public static IRunTimeRole RoleCustomizedConceptAppointing
        {
	        get { return RunTimeClass().AllMembers[1] as IRunTimeRole; }
        }
        
        /// <summary>Роль-атрибут IsDisabled</summary>
        public static IRunTimeAttribute AttributeIsDisabled
        {
	        get { return RunTimeClass().AllMembers[2] as IRunTimeAttribute; }
        }

        /// <inheritdoc/>
        public Boolean IsDisabled
        {
            // The flag lives on the link object, so it describes one pairing rather than either
            // end object. The value is unboxed as Boolean.
            get { return (Boolean)GetMemberValue(AttributeIsDisabled); }
            set { SetMemberValue(AttributeIsDisabled, value); }
        }

        /// <inheritdoc/>
        public IAppointedConceptData CustomizedAppointedConcept
        {
            // Both role properties have setters, so a link's ends can be reassigned after the link
            // exists.
            get { return (IAppointedConceptData)GetMemberValue(RoleCustomizedAppointedConcept); }
            set { SetMemberValue(RoleCustomizedAppointedConcept, value); }
        }

        /// <inheritdoc/>
        public IConceptAppointerData CustomizedConceptAppointing
        {
            get { return (IConceptAppointerData)GetMemberValue(RoleCustomizedConceptAppointing); }
            set { SetMemberValue(RoleCustomizedConceptAppointing, value); }
        }
    }
}
