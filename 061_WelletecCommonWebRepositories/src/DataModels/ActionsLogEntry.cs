/*
 * Records one logged action: its timestamp, the user if any, the action type, whether it
 * succeeded, and its request and response text.
 */
using Welletec.Common.Web.DataModels;
using System;

namespace Welletec.Common.Web.Repositories.DataModels
{
    public record ActionsLogEntry
    {
        public long Timestamp { get; set; }
        public Guid? UserId { get; set; }
        public ActionType Action { get; set; }
        public bool IsSucceed { get; set; }
        public string Request { get; set; } = string.Empty;
        public string Response { get; set; } = string.Empty;

    }
}
