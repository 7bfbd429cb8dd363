/*
 * Declares the security object for definitions. It holds a collection of rights, methods to add or
 * remove the right of a role, and a parameterless RecalculateAllRights.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

public interface IDefinitionsSecurity : IMetadataSecurity
{
    IDefinitionsSecurityData Data { get; }

    IModelCollection<IDefinitionRight> DefinitionRights { get; }

    void AddRight(IRole subject);

    void RemoveRight(IRole subject);

    void RecalculateAllRights();
}
