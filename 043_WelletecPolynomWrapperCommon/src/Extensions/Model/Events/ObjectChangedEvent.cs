/*
 * Event carrying the object that changed. ToString delegates to that object, so a null object
 * makes ToString throw.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

public class ObjectChangedEvent(object changedObject) : Event
{
        /// <summary>
        /// Изменённый объект
        /// </summary>
        public object ChangedObject { get; } = changedObject;

        public override string ToString()
        {
            return ChangedObject.ToString();
        }
}
