/*
 * Holds the access rights to a project definition as a CoreObject marked with IsSingleton,
 * exposing them as a DefinitionRights collection of IDefinitionRightData entries. The collection
 * is read through the base member value for the runtime role at position 0 of the class's
 * AllMembers list. Each DefinitionRightData has a DefinitionSecurity role typed to this object's
 * interface.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    [IsSingleton()]
    public class DefinitionsSecurityData : CoreObject, IDefinitionsSecurityData
    {
        protected DefinitionsSecurityData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.New)
            : base(objectManager, cls, identifier, storageType, state) { }

        public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DefinitionsSecurityData)); }


        /// <summary>
        /// Роль для доступа к объекту реализующему коллекцию 'DefinitionRights'
        /// Права доступа к определению проекта
        /// </summary>
        public static IRunTimeRole RoleDefinitionRights { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }

        /// <summary>
        /// There is no setter, so the collection cannot be replaced through this property, only
        /// read and used.
        /// </summary>
        public ICoreObjectWrapperCollection<IDefinitionRightData> DefinitionRights { get { return (ICoreObjectWrapperCollection<IDefinitionRightData>)this.GetMemberValue(RoleDefinitionRights); } }
    }
}
