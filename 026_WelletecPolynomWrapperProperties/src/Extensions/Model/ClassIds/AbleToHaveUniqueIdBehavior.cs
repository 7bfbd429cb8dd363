/*
 * Builds and keeps the unique id of a viewpoint or group property owner in the form
 * "classId:guid". Recalculation takes the effective class id of the owner group and appends the
 * object's own Id. The before-set hook validates and normalizes the value through the registry,
 * and the after-set hook writes it into the underlying property.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public class AbleToHaveUniqueIdBehavior : IAbleToHaveUniqueIdBehavior
    {
        private readonly IAbleToHaveUniqueId _ableToHaveUniqueId;
        private readonly IClassIdsPackageRegistry _registry;

        public AbleToHaveUniqueIdBehavior(IAbleToHaveUniqueId ableToHaveUniqueId, IClassIdsPackageRegistry registry)
        {
            _ableToHaveUniqueId = ableToHaveUniqueId;
            _registry = registry;
        }

        public void RecalculateUniqueId()
        {
            IBaseGroup baseGroup = null;
            // Only viewpoints and group property owners resolve a group; for any other object
            // baseGroup stays null, so the "?." and "??" yield "Unknown" and the result is
            // "Unknown:" followed by the 36-character guid.
            switch (_ableToHaveUniqueId)
            {
                case IViewpoint _vp:
                    baseGroup = _vp.OwnerGroup;
                    break;
                case IGroupPropertyOwner _groupPropertyOwner:
                    baseGroup = _groupPropertyOwner.OwnerGroup;
                    break;
            }

            string classId = ((IAbleToHaveClassId)baseGroup)?.GetEffectiveClassId() ?? AbleToHaveClassIdBehavior.UnknownClassId;
            // "D" gives 32 hex digits with hyphens, the exact form ValidateUniqueId requires after
            // the colon.
            string guidString = _ableToHaveUniqueId.Id.ToString("D");
            _ableToHaveUniqueId.UniqueId = $"{classId}:{guidString}";
        }

        public void AfterSetValueUniqueId(string value)
        {
            ((IProperty)_ableToHaveUniqueId.UniqueIdProperty).Assign(new StringPropertyValueProxy(value, _registry.CommonModelRegistry, null));
        }

        /// <summary>
        /// The returned string, not the input, is what gets stored, so dots in the class part
        /// arrive as underscores.
        /// </summary>
        public string BeforeSetValueUniqueId(string value)
        {
            return _registry.ValidateUniqueId(value);
        }
    }
}
