using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Tickets
{
    /// <inheritdoc cref="IBusinessProcessCommand"/>
    public class BusinessProcessCommand :
        NamedObject,
        IBusinessProcessCommand 
    {
        /// <inheritdoc cref="IBusinessProcessCommand.IconCode"/>
        public int IconCode { get; set; }

        /// <inheritdoc cref="IBusinessProcessCommand.IconColor"/>
        public int? IconColor { get; set; }

        /// <inheritdoc cref="IBusinessProcessCommand.IsUserCommentNeeded"/>
        public bool IsUserCommentNeeded { get; set; }

        /// <inheritdoc cref="IBusinessProcessCommand.IsUserChangeNeeded"/>
        public bool IsUserChangeNeeded { get; set; }

        /// <inheritdoc cref="IBusinessProcessCommand.WriteAccess"/>
        [System.Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        // ReSharper disable once InconsistentNaming
        public bool WriteAccess { get; set; }
    }
}
