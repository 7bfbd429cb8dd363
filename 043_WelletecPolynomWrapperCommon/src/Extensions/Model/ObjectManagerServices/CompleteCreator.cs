/*
 * Builds the model object for a core object through the injected factory and calls CompleteCreate
 * on it only when it implements IInNeedToCompleteCreate. Other objects are left untouched.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.ObjectManagerServices
{
    public class CompleteCreator : ICompleteCreator
    {
        private IModelObjectsFactory _factory;

        public CompleteCreator(IModelObjectsFactory factory)
        {
            _factory = factory;
        }

        public void CompleteCreate(ICoreObject coreObject)
        {
            if (_factory.Create(coreObject) is IInNeedToCompleteCreate nc)
                nc.CompleteCreate();
        }
    }
}
