/*
 * Describes an object with a settable unique id string, exposed also as a conceptual property, and
 * a call to recalculate it.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public interface IAbleToHaveUniqueId : IAbleToHaveId
    {
        string UniqueId { get; set; }

        IConceptualProperty UniqueIdProperty { get; }

        void RecalculateUniqueId();
    }
}
