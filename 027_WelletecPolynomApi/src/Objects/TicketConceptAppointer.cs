/*
 * Client-side proxy for a ticket's concept appointer. Scalar members are read through RequestData
 * into private backing fields. Collection members are wrapped lazily by EnsureManagedCollection.
 * Operations forward to ProxyClient.Execute with this object and a method descriptor from the
 * metadata. SetValue and GetValue override the ApiObject hooks that write and read those backing
 * fields by member index. Each tries the base class first, then matches the index against
 * interface members as seen through the TicketConceptAppointer meta. IsReverseOrder is the only
 * member with a setter and the only one GetValue hands back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta; 

namespace Welletec.Polynom.Api.Objects
{
    internal class TicketConceptAppointer : ApiObject, ITicketConceptAppointer
    {
        /// <summary>
        /// Collection slots start null and are passed by ref to EnsureManagedCollection, which
        /// receives the field itself so it can fill it on first use.
        /// </summary>
        private ManagedApiCollection _appointedConcepts;
        private ManagedApiCollection _allAppointedConcepts;
        private ManagedApiCollection _effectiveAppointedConcepts;
        private IConceptAppointer _superAppointer;
        private ManagedApiCollection _subAppointers;
        private bool _isReverseOrder;
        private ManagedApiCollection _concepts;
        private Guid _id;

        public TicketConceptAppointer(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId) { }

        public IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts =>
            EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AppointedConcepts, ref _appointedConcepts);

        public IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts =>
            EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AllAppointedConcepts, ref _allAppointedConcepts);

        public IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts =>
            EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.EffectiveAppointedConcepts, ref _effectiveAppointedConcepts);

        /// <summary>
        /// Scalar members declared on shared interfaces are read with the concrete
        /// TicketConceptAppointer meta plus the interface member, the same pair that SetValue
        /// matches against.
        /// </summary>
        public IConceptAppointer SuperAppointer =>
            RequestData(Meta.TicketConceptAppointer, Meta.IntfConceptAppointer.SuperAppointer, ref _superAppointer);

        public IApiReadOnlyCollection<IConceptAppointer> SubAppointers =>
            EnsureManagedCollection<IConceptAppointer>(Meta.IntfConceptAppointer.SubAppointers, ref _subAppointers);

        public bool IsReverseOrder
        {
            get => RequestData(Meta.TicketConceptAppointer, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder);
            // The setter passes the same backing field to SendData, and GetValue below returns
            // that field's value by index.
            set => SendData(Meta.TicketConceptAppointer, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value);
        }

        public IApiReadOnlyCollection<IConcept> Concepts =>
            EnsureManagedCollection<IConcept>(Meta.IntfConceptAppointer.Concepts, ref _concepts);

        /// <summary>
        /// Id belongs to the IntfAbleToHaveId meta rather than the appointer interface, so SetValue
        /// checks it under that meta too.
        /// </summary>
        public Guid Id => RequestData(Meta.TicketConceptAppointer, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// Each operation is a single ProxyClient.Execute call typed on ITicketConceptAppointer,
        /// passing this object, the method descriptor and the concept. The result is returned as
        /// is, with no local caching or collection update.
        /// </summary>
        public IAppointedConcept AddAppointedConcept(IConcept concept) =>
            ProxyClient.Execute<IAppointedConcept, ITicketConceptAppointer>(this, Meta.IntfConceptAppointer.AddAppointedConceptByConcept, concept);


        public bool RemoveAppointedConcept(IConcept concept) =>
            ProxyClient.Execute<bool, ITicketConceptAppointer>(this, Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept, concept);

        /// <summary>
        /// Uses its own descriptor, separate from RemoveAppointedConcept; which realizations go
        /// with the concept is decided by the called method, not here.
        /// </summary>
        public bool RemoveConceptAndItsOwnRealizations(IConcept concept) =>
            ProxyClient.Execute<bool, ITicketConceptAppointer>(this, Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept, concept);

        public IAppointedConcept GetAppointedConcept(IConcept concept) =>
            ProxyClient.Execute<IAppointedConcept, ITicketConceptAppointer>(this, Meta.IntfConceptAppointer.GetAppointedConceptByConcept, concept);

        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept) =>
            ProxyClient.Execute<IOverlappedAppointedConcept, ITicketConceptAppointer>(this, Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept, appointedConcept);

        /// <summary>
        /// Stores an incoming value by member index. It returns false when neither the base class
        /// nor SuperAppointer, IsReverseOrder or Id claims the index, so the caller can tell the
        /// index went unhandled. The casts assume the value already has the member's type.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.TicketConceptAppointer, index))
            {
                _superAppointer = (IConceptAppointer)value;
                return true;
            }

            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.TicketConceptAppointer, index))
            {
                _isReverseOrder = (bool)value;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.TicketConceptAppointer, index))
            {
                _id = (Guid)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only IsReverseOrder is readable here; any other index falls through to false once the
        /// base class declines it.
        /// </summary>
        protected override bool GetValue(byte index, [NotNullWhen(true)] out object? value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.TicketConceptAppointer, index))
            {
                value = _isReverseOrder;
                return true;
            }

            return false;
        }
    }
}
