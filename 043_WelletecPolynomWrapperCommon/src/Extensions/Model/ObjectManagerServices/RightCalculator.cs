/*
 * Returns the right computed by the model object that the factory builds for a core object. It
 * returns null when that object doesn't implement IObjectWithCalculatableRight, so callers must
 * treat null as no calculated right.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.ObjectManagerServices
{
    public class RightCalculator : IRightCalculator
    {
        private readonly IModelObjectsFactory _factory;

        public RightCalculator(IModelObjectsFactory factory)
        {
            _factory = factory;
        }

        public Engine.Concurrency.Package.Right? CalculateRight(ICoreObject coreObject)
        {
            if (_factory.Create(coreObject) is IObjectWithCalculatableRight r)
                return r.CalculateRight();

            return null;
        }
    }
}
