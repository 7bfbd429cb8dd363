using Welletec.Polynom.Engine.Common.Sequences;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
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

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Behavior split off the concept-right storable. Its methods take no owner argument, so an
    /// instance is bound to the storable it serves.
    /// </summary>
    public interface IStructureConceptRightStorableBehavior
    {
        void ResetUniqueColumnsHash();

        /// <summary>
        /// Returns the concept directly. The storable itself declares only Security, which leads to
        /// the concept one step further.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept GetConcept();
    }
}
