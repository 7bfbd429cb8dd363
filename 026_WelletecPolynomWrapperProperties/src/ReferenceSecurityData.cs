using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <sealed-class-generator>false</sealed-class-generator>
    public class ReferenceSecurityData : global::Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, global::Welletec.Polynom.Wrapper.Properties.IReferenceSecurityData
    {
        /// <summary>
        /// Initializes a new instance of the Welletec.Polynom.Wrapper.Properties.ReferenceSecurityData class.
        /// </summary>
        /// <param name="objectManager">Object manager.</param>
        /// <param name="cls">Runtime model description of the created object.</param>
        /// <param name="identifier">Base object identifier.</param>
        /// <param name="storageType">Storage type.</param>
        /// <param name="state">Lifecycle state.</param>
        protected ReferenceSecurityData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default(CoreObjectStorageType), Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.NotLoaded) :
            base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Deletes the object
        /// </summary>
        public void Delete()
        {
            // Deletion goes entirely through the base object's path; this wrapper has no fields of
            // its own to clear first.
            PrivateDelete();
        }

        /// <summary>
        /// Property defining the object role model
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // The role properties take members by position in AllMembers (Rights 0,
            // StandardReference 1), so the model's member order must match these indexes. A
            // reordered model binds a property to the wrong member without any error. Each role
            // access calls this method again; nothing is cached here.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ReferenceSecurityData));
        }

        /// <summary>
        /// All object member properties
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRights => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[0];

        /// <summary>
        /// Метаприцназначение данного справочника безопасности
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStandardReference => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[1];

        /// <summary>
        /// Множество прав данного справочника безопасности
        /// </summary>
        public ICoreObjectWrapperCollection<IReferenceRightData> Rights
        {
            // Read-only: rights are added or removed through the returned collection, which is
            // never replaced as a whole.
            get { return (ICoreObjectWrapperCollection<IReferenceRightData>)GetMemberValue(RoleRights);}
        }

        /// <summary>
        /// Метаприцназначение данного справочника безопасности
        /// </summary>
        public IReferenceData StandardReference
        {
            // Reference cast: a null member value comes back as null, and a value of another type
            // throws InvalidCastException.
            get { return (IReferenceData)GetMemberValue(RoleStandardReference);}
            // The value is handed to SetMemberValue as given; any check on it happens there.
            set { SetMemberValue(RoleStandardReference, value);}
        }
    }
}
