/*
 * Declares a right entry pairing one security role, as Subject, with one IDefinitionsSecurityData
 * that lists such entries in DefinitionRights.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDefinitionRightData'.
/// </summary>
public interface IDefinitionRightData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public IDefinitionsSecurityData DefinitionSecurity { get; set; }

    public Welletec.Polynom.Wrapper.Security.IRoleData Subject { get; set; }
}
