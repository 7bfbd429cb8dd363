/*
 * Groups optional criteria over action-log entries: success result, a timestamp range, and lists
 * of action types and user ids, each nullable.
 */
using Welletec.Common.Web.DataModels;
using System;
using System.Collections.Generic;

namespace Welletec.Common.Web.Repositories.DataModels
{
    public record ActionsLogFilter()
    {
        public bool? Result { get; set; }
        public long? FromTimestamp { get; set; }
        public long? ToTimestamp { get; set; }
        public List<ActionType>? Actions { get; set; }
        public List<Guid>? Users { get; set; }
    }
}
