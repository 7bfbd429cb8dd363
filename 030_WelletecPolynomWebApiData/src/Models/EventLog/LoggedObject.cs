/*
 * Lightweight named reference to the object an event was recorded against, carrying only an icon
 * and the obsolete write flag.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.EventLog
{
    public class LoggedObject : NamedObject, ILoggedObject
    {
        /// <summary>
        /// Hides the base DefaultObject; every read produces a new instance.
        /// </summary>
        public new static ILoggedObject DefaultObject => new LoggedObject();

        #region IHaveIcon

        public int IconCode { get; set; }

        /// <summary>
        /// Null means no colour is set; 0 is a real value.
        /// </summary>
        public int? IconColor { get; set; }

        #endregion

        #region ILoggedObject

        /// <summary>
        /// Obsolete; the attribute directs callers to AccessRight.
        /// </summary>
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }

        #endregion
    }
}
