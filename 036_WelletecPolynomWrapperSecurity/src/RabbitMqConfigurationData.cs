/*
 * Extends the broker settings with RabbitMQ-specific values: a virtual host, an SSL flag and a
 * role to SSL configuration data. Its runtime class is expected to list the six inherited members
 * first, at indexes 0 to 5, followed by its own at 6 to 8. The new statics resolve those inherited
 * slots against this type's class rather than the base class.
 */
namespace Welletec.Polynom.Wrapper.Security
{
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public class RabbitMqConfigurationData: BrokerConfigurationData, IRabbitMqConfigurationData
    {
        
        protected RabbitMqConfigurationData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Cached): base(objectManager, cls, identifier, storageType, state)
        {
        }
        
        #region Метаописание
     
        /// <summary>
        /// This method hides the base method with new. Static members are not virtual, so the
        /// inherited Host, Port and other base properties still look up descriptors through
        /// BrokerConfigurationData's runtime class. Only code that names RabbitMqConfigurationData
        /// directly uses these accessors.
        /// </summary>
        public static new IRunTimeClass RunTimeClass()
        {
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RabbitMqConfigurationData)) as IRunTimeClass;
        }
        public static new IRunTimeAttribute AttributeHost => (RunTimeClass() as IRunTimeClassifier).AllMembers[0] as IRunTimeAttribute;
        public static new IRunTimeAttribute AttributePort => (RunTimeClass() as IRunTimeClassifier).AllMembers[1] as IRunTimeAttribute;
        public static new IRunTimeAttribute AttributeLogin => (RunTimeClass() as IRunTimeClassifier).AllMembers[2] as IRunTimeAttribute;
        public static new IRunTimeAttribute AttributePassword => (RunTimeClass() as IRunTimeClassifier).AllMembers[3] as IRunTimeAttribute;
        public static new IRunTimeAttribute AttributeQueueName => (RunTimeClass() as IRunTimeClassifier).AllMembers[4] as IRunTimeAttribute;
        public static new IRunTimeRole RoleExternalAuthorization => (RunTimeClass() as IRunTimeClassifier).AllMembers[5] as IRunTimeRole;
        /// <summary>
        /// This type's own members start at index 6. Adding a member to the base class shifts these
        /// positions, and the indexes here would then need renumbering to match.
        /// </summary>
        public static IRunTimeAttribute AttributeVirtualHost => (RunTimeClass() as IRunTimeClassifier).AllMembers[6] as IRunTimeAttribute;
        public static IRunTimeAttribute AttributeUseSsl => (RunTimeClass() as IRunTimeClassifier).AllMembers[7] as IRunTimeAttribute;
        public static IRunTimeRole RoleSslConfiguration => (RunTimeClass() as IRunTimeClassifier).AllMembers[8] as IRunTimeRole;

        #endregion

        #region Свойства

        /// <summary>
        /// UseSsl unboxes its stored value to bool, so a null value throws.
        /// </summary>
        public bool UseSsl { get => (bool)GetMemberValue(AttributeUseSsl); set => SetMemberValue(AttributeUseSsl, value); }
        public string VirtualHost { get => (string)GetMemberValue(AttributeVirtualHost); set => SetMemberValue(AttributeVirtualHost, value); }
        public ISslConfigurationData SslConfiguration { get => (ISslConfigurationData)GetMemberValue(RoleSslConfiguration); set => SetMemberValue(RoleSslConfiguration, value); }

        #endregion
    }
}
