/*
 * Declares a disposable factory that builds definition rights and definitions security objects
 * from their data records.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

public interface IDefinitionsPackageFactory : IModelObjectsFactory, IDisposable
{
    IDefinitionRight CreateDefinitionRight(IDefinitionRightData data);

    IDefinitionsSecurity CreateDefinitionsSecurity(IDefinitionsSecurityData data);
}
