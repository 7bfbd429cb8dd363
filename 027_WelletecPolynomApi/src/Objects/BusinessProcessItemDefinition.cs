/*
 * Base for business-process item definitions. It exposes the lane definition through RequestData
 * and the following definitions through EnsureManagedCollection, each keyed by a
 * Meta.BusinessProcessItemDefinition descriptor. SetValue stores an incoming lane definition once
 * the base type has declined the index.
 */
namespace Welletec.Polynom.Api.Objects
{
    using Welletec.Polynom.Api.Collections;
    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;
    using System;

    /// <summary>
    /// Описание элемента бизнес-процесса.
    /// </summary>
    internal abstract class BusinessProcessItemDefinition : ApiObject, IBusinessProcessItemDefinition
    {
        #region Data

        private ILaneDefinition _laneDefinition;
        /// <summary>
        /// This field is read only through EnsureManagedCollection in the NextNodes getter;
        /// SetValue never assigns it.
        /// </summary>
        private ManagedApiCollection _nextNodes;

        #endregion

        protected BusinessProcessItemDefinition(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Описание дорожки, на которой могут выполняться элементы.
        /// </summary>
        public ILaneDefinition LaneDefinition
        {
            get { return RequestData<ILaneDefinition>(Meta.BusinessProcessItemDefinition.LaneDefinition, ref _laneDefinition); }
        }

        /// <summary>
        /// Следующие элементы бизнес-процесса.
        /// </summary>
        public IApiReadOnlyCollection<IBusinessProcessItemDefinition> NextNodes
        {
            get { return EnsureManagedCollection<IBusinessProcessItemDefinition>(Meta.BusinessProcessItemDefinition.NextNodes, ref _nextNodes); }
        }

        protected override Boolean SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.BusinessProcessItemDefinition.LaneDefinition.Match(index))
            {
                // The cast lets null through but throws InvalidCastException for any other value
                // that is not an ILaneDefinition.
                _laneDefinition = (ILaneDefinition)value;
                return true;
            }

            // Reached when neither the base type nor LaneDefinition claims the index.
            return false;
        }
    }
}
