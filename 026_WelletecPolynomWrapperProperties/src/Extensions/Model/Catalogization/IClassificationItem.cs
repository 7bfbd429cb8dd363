using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    /// <summary>
    /// Описывает интерфейс классификации элемента каталога, такого как 
    /// <see cref="IMultiGroup"/>
    /// и 
    /// <see cref="IMultiCatalogedItem"/>, 
    /// которые управляют <see cref="IGroupPropertyOwner"/>.
    /// </summary>
    public interface IClassificationItem : IModelObject, ISubscriber
    {
        /// <summary>
        /// Данные классификации элемента каталога.
        /// </summary>
        IClassificationItemData Data { get; }
    }
}
