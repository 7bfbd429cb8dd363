using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.Tickets;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.Common;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    /// <summary>
    /// Most fields are wrapped in Optional so that an omitted field can be told apart from one sent
    /// to clear the value. The nullable wrappers let a client send null for nature, priority or
    /// planned date as well as leave them out.
    /// </summary>
    public class UpdateTicketRequest : IdentifiableObjectRequest
    {
        public Optional<string> Name { get; set; }
        public Optional<string> Description { get; set; }
        public Optional<string> Number { get; set; }
        /// <summary>
        /// Values and Properties start as empty collections, so a request without them deserializes
        /// to empty lists rather than null.
        /// </summary>
        public AblePropertyValues Values { get; set; } = new AblePropertyValues();
        public Optional<IdentifiableObject> StructureItem { get; set; }
        public Optional<IdentifiableObject> TicketObject { get; set; }
        public Optional<TicketNature?> Nature { get; set; }
        public Optional<TicketPriority?> Priority { get; set; }
        public Optional<DateTime?> PlannedDateOfCompletion { get; set; }
        public Optional<string> StructureItemLocationNote { get; set; }
        public Optional<string> ObjectLocationNote { get; set; }
        /// <summary>
        /// Необходимо ли перенести исполнителей с изменением структуры? В случае, если не будет соответствия по структурам, исполнители будут удалены
        /// </summary>
        public Optional<bool?> IsNeededToResetExecutors { get; set; }
        /// <summary>
        /// Необходимо ли перенести согласующих с изменением структуры? В случае, если не будет соответствия по структурам, согласующие будут удалены
        /// </summary>
        public Optional<bool?> IsNeededToResetApprovers { get; set; }
        public List<PropertyValueItem> Properties { get; set; } = new List<PropertyValueItem>();
    }
}
