/*
 * Declares a deletable right entry that links a role, as its subject, to a definitions security
 * object.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

public interface IDefinitionRight : IModelObject, IDeleteable
{
    IDefinitionRightData Data { get; }

    IDefinitionsSecurity DefinitionSecurity { get; set; }

    IRole Subject { get; set; }
}
