using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
    /// <summary>
    /// The one measure manager of a storage; the rights on measures and units are set on it.
    /// </summary>
    [ModelWrapper(typeof(MeasureManagerData))]
    public class MeasureManager : ModelObject, IMeasureManager
    {
        public MeasureManager(IMeasureManagerData data, IModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
        }

        public new IMeasureManagerData Data => (IMeasureManagerData)base.Data;
    }
}
