/*
 * Defines a command that does no work and succeeds unless cancelled. It exists only to show a
 * message whose text depends on the command's state. ReadRepository in this document creates such
 * commands to report missing read or write rights.
 */
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Microsoft.AspNetCore.Http;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Информационная команда
    /// </summary>
    public class InfoCommand : BaseCommand
    {
        #region Defaults
        /// <summary>
        /// Shown for any state other than waiting, in process or complete.
        /// </summary>
        private string _standartMess = "Информационная команда";
        #endregion

        #region Public and private fields
        public string MessInProcess { get; set; } = string.Empty;
        public string MessInComplite { get; set; } = string.Empty;

        /// <summary>
        /// Only a getter is overridden, and the text is chosen from CommandState on every read:
        /// MessInProcess while waiting or running, MessInComplite once complete.
        /// </summary>
        public override string CommandDescription
        {
            get
            {
                switch (CommandState)
                {
                    case CommandState.Waiting:
                    case CommandState.Process:
                        return MessInProcess;
                    case CommandState.Complite:
                        return MessInComplite;
                    default:
                        return _standartMess;
                }
            }
        }
        #endregion

        #region Constructor
        public InfoCommand(RepositoryModel repository, UserModel user) :
            base(repository, user)
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the cancellation check can make this command fail; otherwise it reports success
        /// without doing anything.
        /// </summary>
        public override CommandResult Execute()
        {
            CommandResult resCT;
            if (CheckCancellationToken(out resCT))
                return resCT;

            return new CommandResult { IsExecute = true };
        }

        /// <summary>
        /// Validation likewise has nothing to check beyond cancellation.
        /// </summary>
        public override CommandResult Validate()
        {
            CommandResult resCT;
            if (CheckCancellationToken(out resCT))
                return resCT;

            return new CommandResult { IsExecute = true };
        }
        #endregion

        #region Segment of ToString method
        public override string ToString()
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder();

            res.Append("InfoCommand (");
            res.Append("RepositoryID: ");
            res.Append(RepositoryID);
            res.Append(")");
            return res.ToString();
        }
        #endregion
    }
}
