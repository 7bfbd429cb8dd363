/*
 * Builds the model object for a core object through the factory and runs its PrepareDelete step
 * only when it implements IDeleteableWithPreparing. Any other object is skipped.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.ObjectManagerServices
{
    public class PrepareDeleter : IPrepareDeleter
    {
        private readonly IModelObjectsFactory _factory;

        public PrepareDeleter(IModelObjectsFactory factory)
        {
            _factory = factory;
        }

        public void PrepareDelete(ICoreObject coreObject)
        {
            if (_factory.Create(coreObject) is IDeleteableWithPreparing d)
                d.PrepareDelete();
        }
    }
}
