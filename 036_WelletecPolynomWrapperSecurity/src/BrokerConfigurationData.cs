/*
 * Defines the abstract base for broker connection settings kept as a runtime-model object: host,
 * port, login, password, queue name and a link to external authorization data. Each property reads
 * and writes through CoreObject's GetMemberValue and SetMemberValue. The member descriptor passed
 * to those calls is fetched by position from the runtime class registered for this type. Those
 * positions must therefore match the order of AllMembers in the runtime model.
 */
namespace Welletec.Polynom.Wrapper.Security
{
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Core.Entity.Object;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public abstract class BrokerConfigurationData: CoreObject, IBrokerConfigurationData
    {
        
        protected BrokerConfigurationData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Cached): base(objectManager, cls, identifier, storageType, state)
        {
        }
        public void Delete()
        {
            PrivateDelete();
        }
        
        #region Метаописание
     
        /// <summary>
        /// The class is resolved again on every descriptor access. If the factory returns something
        /// that is not an IRunTimeClass, the result is null, and every accessor below then throws
        /// when it reads AllMembers.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BrokerConfigurationData)) as IRunTimeClass;
        }
        /// <summary>
        /// Indexes 0 to 5 bind by position. Reordering the runtime class's members maps a property
        /// to the wrong descriptor without any error. The as casts yield null if a slot holds a
        /// different member kind.
        /// </summary>
        public static IRunTimeAttribute AttributeHost => (RunTimeClass() as IRunTimeClassifier).AllMembers[0] as IRunTimeAttribute;
        public static IRunTimeAttribute AttributePort => (RunTimeClass() as IRunTimeClassifier).AllMembers[1] as IRunTimeAttribute;
        public static IRunTimeAttribute AttributeLogin => (RunTimeClass() as IRunTimeClassifier).AllMembers[2] as IRunTimeAttribute;
        public static IRunTimeAttribute AttributePassword => (RunTimeClass() as IRunTimeClassifier).AllMembers[3] as IRunTimeAttribute;
        public static IRunTimeAttribute AttributeQueueName => (RunTimeClass() as IRunTimeClassifier).AllMembers[4] as IRunTimeAttribute;
        public static IRunTimeRole RoleExternalAuthorization => (RunTimeClass() as IRunTimeClassifier).AllMembers[5] as IRunTimeRole;

        #endregion

        #region Свойства

        public string Host { get => (string)GetMemberValue(AttributeHost); set => SetMemberValue(AttributeHost, value); }
        public string Login { get => (string)GetMemberValue(AttributeLogin); set => SetMemberValue(AttributeLogin, value); }
        public string Password { get => (string)GetMemberValue(AttributePassword); set => SetMemberValue(AttributePassword, value); }
        /// <summary>
        /// The stored value is unboxed to int, so a null value makes this getter throw rather than
        /// return 0.
        /// </summary>
        public int Port { get => (int)GetMemberValue(AttributePort); set => SetMemberValue(AttributePort, value); }
        public string QueueName { get => (string)GetMemberValue(AttributeQueueName); set => SetMemberValue(AttributeQueueName, value); }
        public IExternalAuthorizationData ExternalAuthorization { get => (IExternalAuthorizationData)GetMemberValue(RoleExternalAuthorization); set => SetMemberValue(RoleExternalAuthorization, value); }

        #endregion
    }
}
