using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Engine.ClassIds;
using Welletec.Polynom.Wrapper.Engine.Interfaces;
using Welletec.Polynom.Wrapper.Engine.MetaModel.Common;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Cachier;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Calculations;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Changes;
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
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Errors;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Errors.DuplicateClassId;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds.Errors;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Common.Logging;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Errors;
using Welletec.Polynom.Engine.Common.Sequences;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    /// <summary>
    /// Bound to one owner, because the factory takes the IAbleToHaveUniqueId and the registry. For
    /// that reason no method here takes an owner.
    /// </summary>
    public interface IAbleToHaveUniqueIdBehavior
    {
        void RecalculateUniqueId();

        /// <summary>
        /// Set hooks, ordered as their names say. BeforeSetValueUniqueId returns a string and
        /// AfterSetValueUniqueId returns nothing.
        /// </summary>
        void AfterSetValueUniqueId(string value);

        string BeforeSetValueUniqueId(string value);
    }


}
