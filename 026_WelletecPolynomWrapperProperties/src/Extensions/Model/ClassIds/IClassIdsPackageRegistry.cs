/*
 * Registry for class ids and unique ids. It exposes its factory and the common model registry,
 * validates both kinds of id string, and finds an IAbleToHaveUniqueId by Guid or by its data.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public interface IClassIdsPackageRegistry : IModelRegistry
    {
        IClassIdsPackageFactory ModelObjectsFactory { get; }

        ICommonModelRegistry CommonModelRegistry { get; }

        string ValidateClassId(string value);

        string ValidateUniqueId(string value);

        IAbleToHaveUniqueId GetAbleToHaveUniqueId(Guid id);

        IAbleToHaveUniqueId GetAbleToHaveUniqueId(IAbleToHaveUniqueIdData data);
    }
}
