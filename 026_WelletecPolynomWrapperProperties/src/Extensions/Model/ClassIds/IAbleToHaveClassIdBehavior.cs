using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Engine.ClassIds;
using Welletec.Polynom.Wrapper.Engine.Interfaces;
using Welletec.Polynom.Wrapper.Engine.MetaModel.Common;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Cachier;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Calculations;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Changes;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Changes.Interfaces;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Files;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Links;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects.Requests;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects.Slim;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Parameters;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Queries;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Runtime;
using Welletec.Polynom.Wrapper.Engine.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Errors;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Errors.DuplicateClassId;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds.Errors;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Common.Logging;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Errors;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    /// <summary>
    /// Not bound to an owner when created, since the factory builds it with no arguments. Every
    /// call therefore passes the catalog or group it acts on.
    /// </summary>
    public interface IAbleToHaveClassIdBehavior
    {
        /// <summary>
        /// There are overloads for IBaseCatalog and IBaseGroup. Pick the one matching the owner's
        /// type.
        /// </summary>
        void RecalculateUniqueIdForInheritors(IBaseCatalog baseCatalog);

        void RecalculateUniqueIdForInheritors(IBaseGroup baseGroup);

        /// <summary>
        /// Returns a string rather than a bool, as IClassIdsPackageRegistry.ValidateClassId does.
        /// Read its meaning from the implementation before branching on it.
        /// </summary>
        string ValidateClassId(string value);

        string GetEffectiveClassId(IBaseGroup baseGroup);

        string GetEffectiveClassId(IBaseCatalog baseCatalog);
    }
}
