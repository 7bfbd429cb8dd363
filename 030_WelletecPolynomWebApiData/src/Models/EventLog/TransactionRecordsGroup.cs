/*
 * Time-bounded group for one transaction, adding an icon, result values, a name and the user, with
 * two members declared `new` to hide inherited ones.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
namespace Welletec.Polynom.Web.Api.Data.Models.EventLog
{
    public class TransactionRecordsGroup : TimedRecordsGroup, ITransactionRecordsGroup
    {
        /// <summary>
        /// Hides TimedRecordsGroup.DefaultObject; each read builds a new transaction group.
        /// </summary>
        public new static ITransactionRecordsGroup DefaultObject => new TransactionRecordsGroup();

        #region IHaveIcon

        public int IconCode { get; set; }

        public int? IconColor { get; set; }

        #endregion

        #region ITransactionRecordsGroup

        /// <summary>
        /// Has its own storage, separate from Result below, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public TransactionRecordsGroupResult TransactionResult { get; set; }

        #endregion

        #region IRecordsGroup

        /// <summary>
        /// `new` hides an inherited Result; code that holds this object through a base-class
        /// reference reads the base member, not this one.
        /// </summary>
        public new TransactionRecordsGroupResult Result { get; set; }

        #endregion

        #region INamedObject

        /// <summary>
        /// Likewise hides an inherited Name and is nullable, so the base-typed view and this view
        /// can hold different values.
        /// </summary>
        public new string? Name { get; set; }

        #endregion

        #region ITransactionRecordsGroup

        public IUser? User { get; set; }

        #endregion
    }
}
