using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Models.Tickets
{
    /// <inheritdoc cref="IBusinessProcessDisplayItem"/>
    public class BusinessProcessDisplayItem :
        AccessControlObject,
        IBusinessProcessDisplayItem
    {
        /// <inheritdoc cref="IBusinessProcessDisplayItem.CurrentAccountableUser"/>
        public IUser CurrentAccountableUser { get; set; }

        /// <inheritdoc cref="IBusinessProcessDisplayItem.CanSetCurrentAccountableUser"/>
        public bool CanSetCurrentAccountableUser { get; set; }

        /// <inheritdoc cref="IBusinessProcessDisplayItem.AvailableAccountableUsers"/>
        public List<IUser> AvailableAccountableUsers { get; set; } = new List<IUser>();

        /// <inheritdoc cref="IBusinessProcessDisplayItem.NatureOfWork"/>
        public string NatureOfWork { get; set; }

        /// <inheritdoc cref="IBusinessProcessDisplayItem.TaskName"/>
        public string TaskName { get; set; }

        /// <inheritdoc cref="IBusinessProcessDisplayItem.IsCompleted"/>
        public bool IsCompleted { get; set; }

        /// <inheritdoc cref="IBusinessProcessDisplayItem.DateOfCompletion"/>
        public Nullable<DateTime> DateOfCompletion { get; set; }

        /// <inheritdoc cref="IBusinessProcessDisplayItem.CanDelete"/>
        public bool CanDelete { get; set; }
    }
}
