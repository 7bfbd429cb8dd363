using System;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Base;
using WrapperMultiGroup = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiGroup;
using WrapperViewpointGroup = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointGroup;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// A group's table, which the wrappers' groups do not make: the rows are the group's shown members
    /// (a viewpoint group's viewpoints), the columns those of the group as a concept appointer.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IBaseGroup apiObject)
        {
            public IAsyncOperation<ITable> CreateTableAsync()
            {
                var objectManager = (ObjectManager)((ApiObjectProxy)(object)apiObject).Factory.Registry.OperationManager;
                var operation = apiObject.GetWrapper<object>() switch
                {
                    WrapperMultiGroup group => CreateTableAsyncOperationImpl.Create(objectManager, group, () => group.FilteredElements),
                    WrapperViewpointGroup group =>
                        CreateTableAsyncOperationImpl.Create(objectManager, group, () => group.Viewpoints),
                    var wrapper => throw new NotSupportedException($"{wrapper?.GetType().Name} has no table.")
                };
                return apiObject.ToApiObject<IAsyncOperation<ITable>>(operation);
            }
        }
    }
}
