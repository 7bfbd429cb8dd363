/*
 * Wraps an engine-managed object that links a subject role (IRoleData) to the definition security
 * object (IDefinitionsSecurityData). Neither property holds its value in a field: both read and
 * write through the base CoreObject member values, keyed by runtime roles taken by position from
 * the runtime class's AllMembers list. Indexes 0 and 1 must therefore match the metamodel's member
 * order.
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
    public class DefinitionRightData : CoreObject, IDefinitionRightData
    {
        /// <summary>
        /// Protected, so outside code cannot call it directly; by default a new object is
        /// persistent and in the New state.
        /// </summary>
        protected DefinitionRightData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.New)
            : base(objectManager, cls, identifier, storageType, state) { }

        public void Delete() { this.PrivateDelete(); }

 		#region PolynomStructuralFeatures

        /// <summary>
        /// Resolves the runtime class from the CLR type on every call, and every role lookup calls
        /// it again.
        /// </summary>
        public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DefinitionRightData)); }


        /// <summary>
        /// Роль для доступа к объекту-параметру DefinitionSecurity
        /// </summary>
        public static IRunTimeRole RoleDefinitionSecurity { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }
        /// <summary>
        /// Роль для доступа к объекту-параметру Subject
        /// Роль пользователя
        /// </summary>
        public static IRunTimeRole RoleSubject { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }

        /// <summary>
        /// The getter casts whatever the member holds, so a non-null value of another type throws
        /// InvalidCastException.
        /// </summary>
        public IDefinitionsSecurityData DefinitionSecurity { get { return (IDefinitionsSecurityData)this.GetMemberValue(RoleDefinitionSecurity); } set { this.SetMemberValue(RoleDefinitionSecurity, value); } }
        public IRoleData Subject { get { return (IRoleData)this.GetMemberValue(RoleSubject); } set { this.SetMemberValue(RoleSubject, value); } }
        #endregion PolynomStructuralFeatures
    }
}
