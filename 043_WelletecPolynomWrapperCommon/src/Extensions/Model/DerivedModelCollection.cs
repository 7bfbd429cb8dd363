/*
 * Collection whose contents come from reading a property of its owner: Calculate calls the getters
 * picked by name and ignores what they return.
 */
using System.Reflection;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    public class DerivedModelCollection<T> : ModelCollection<T>, IDerivedModelCollection<T>
    {
        private readonly object _owner;
        private readonly string _propertyName;

        public DerivedModelCollection(ISubscriptionsManager subscriptionsManager, object owner, string propertyName)
            : base(subscriptionsManager)
        {
            _owner = owner;
            _propertyName = propertyName;
        }

        public void Calculate()
        {
            // Model owners that are no longer alive are skipped, while owners that are not
            // IModelObject are always evaluated.
            if (_owner is IModelObject modelObject && !((IAbleToDie)modelObject).IsAlive)
            {
                return;
            }

            foreach (PropertyInfo propertyInfo in CommonModelFunctions.GetProperties(_owner.GetType(), _propertyName))
            {
                // The value is discarded; the getter is called only for the effect of evaluating
                // it.
                propertyInfo.GetValue(_owner);
            }
        }

        public object Member { get; set; }

        /// <summary>
        /// For T = string and property "Items" this returns
        /// "DerivedModelCollection&lt;String&gt;:Items".
        /// </summary>
        public override string ToString() => "DerivedModelCollection<" + typeof(T).Name + ">:" + _propertyName;
    }
}
