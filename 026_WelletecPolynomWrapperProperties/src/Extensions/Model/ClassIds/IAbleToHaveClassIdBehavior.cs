/*
 * Class-id behavior with catalog and group overloads for recalculating inheritors' unique ids and
 * for getting the effective class id. It also offers validation of a raw class-id string, which
 * returns a string.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public interface IAbleToHaveClassIdBehavior
    {
        void RecalculateUniqueIdForInheritors(IBaseCatalog baseCatalog);

        void RecalculateUniqueIdForInheritors(IBaseGroup baseGroup);

        string ValidateClassId(string value);

        string GetEffectiveClassId(IBaseGroup baseGroup);

        string GetEffectiveClassId(IBaseCatalog baseCatalog);
    }
}
