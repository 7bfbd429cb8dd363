/*
 * Disposable factory for class-id behaviors. It builds the unique-id behavior for a given object
 * and registry, and the class-id behavior from no arguments.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public interface IClassIdsPackageFactory : IModelObjectsFactory, IDisposable
    {
        IAbleToHaveUniqueIdBehavior CreateAbleToHaveUniqueIdBehavior(IAbleToHaveUniqueId ableToHaveUniqueId, IClassIdsPackageRegistry registry);

        IAbleToHaveClassIdBehavior CreateAbleToHaveClassIdBehavior();
    }
}
