/*
 * Behavior around a unique id. BeforeSetValueUniqueId takes the incoming string and returns a
 * string, AfterSetValueUniqueId takes a value and returns nothing, and RecalculateUniqueId
 * recomputes the id.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public interface IAbleToHaveUniqueIdBehavior
    {
        void RecalculateUniqueId();

        void AfterSetValueUniqueId(string value);

        string BeforeSetValueUniqueId(string value);
    }


}
