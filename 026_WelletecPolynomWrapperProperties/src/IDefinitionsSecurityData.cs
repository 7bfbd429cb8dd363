/*
 * Declares a definitions security holder whose only own member is the collection of
 * IDefinitionRightData entries, each with a DefinitionSecurity property typed as this interface.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDefinitionsSecurityData'.
/// </summary>
public interface IDefinitionsSecurityData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public ICoreObjectWrapperCollection<IDefinitionRightData> DefinitionRights { get; }
}
