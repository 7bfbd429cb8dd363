/*
 * Describes external authorization settings as a runtime-model object: a usage flag, a
 * sync-process flag, the last timestamp, a URL and a role typed as broker configuration data.
 * Properties go through CoreObject member access, using descriptors taken by index from this
 * type's runtime class. The member order on that class must match those indexes.
 */
namespace Welletec.Polynom.Wrapper.Security
{
    using System;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Core.Entity.Object;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public class ExternalAuthorizationData: CoreObject, IExternalAuthorizationData
    {
        
        /// <summary>
        /// Storage type and state default to Persistent and Cached and are passed unchanged to
        /// CoreObject.
        /// </summary>
        protected ExternalAuthorizationData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Cached): base(objectManager, cls, identifier, storageType, state)
        {
        }
        public void Delete()
        {
            PrivateDelete();
        }
        
        #region Метаописание
     
        public static IRunTimeClass RunTimeClass()
        {
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ExternalAuthorizationData)) as IRunTimeClass;
        }
        /// <summary>
        /// Descriptor indexes follow the runtime class, not the property order below. Usage is
        /// member 0, while LastTimestamp, declared first, is member 2.
        /// </summary>
        public static IRunTimeAttribute AttributeUsage => (RunTimeClass() as IRunTimeClassifier).AllMembers[0] as IRunTimeAttribute;
        public static IRunTimeAttribute AttributeSyncProcessState => (RunTimeClass() as IRunTimeClassifier).AllMembers[1] as IRunTimeAttribute;
        public static IRunTimeAttribute AttributeLastTimestamp => (RunTimeClass() as IRunTimeClassifier).AllMembers[2] as IRunTimeAttribute;
        public static IRunTimeAttribute AttributeUrl => (RunTimeClass() as IRunTimeClassifier).AllMembers[3] as IRunTimeAttribute;
        public static IRunTimeRole RoleBrokerConfiguration => (RunTimeClass() as IRunTimeClassifier).AllMembers[4] as IRunTimeRole;

        #endregion

        #region Свойства

        /// <summary>
        /// LastTimestamp and the two bool properties unbox their stored values, so a null member
        /// value throws here instead of giving a default.
        /// </summary>
        public DateTime LastTimestamp { get => (DateTime)GetMemberValue(AttributeLastTimestamp); set => SetMemberValue(AttributeLastTimestamp, value); }
        public bool SyncProcessState { get => (bool)GetMemberValue(AttributeSyncProcessState); set => SetMemberValue(AttributeSyncProcessState, value); }
        public string Url { get => (string)GetMemberValue(AttributeUrl); set => SetMemberValue(AttributeUrl, value); }
        public bool Usage { get => (bool)GetMemberValue(AttributeUsage); set => SetMemberValue(AttributeUsage, value); }
        public IBrokerConfigurationData BrokerConfiguration { get => (IBrokerConfigurationData)GetMemberValue(RoleBrokerConfiguration); set => SetMemberValue(RoleBrokerConfiguration, value); }

        #endregion
    }
}
