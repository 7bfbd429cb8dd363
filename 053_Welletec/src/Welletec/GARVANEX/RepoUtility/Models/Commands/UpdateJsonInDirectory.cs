using WebApplicationRazor.Models;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Rebuilds the JSON descriptors of the files of a folder (of its subfolders too when recursive):
    /// one UpdateJson subcommand per file that is not the utility's own.
    /// </summary>
    public class UpdateJsonInDirectory : BaseCommand
    {
        private readonly string _directory;
        private readonly bool _recursive;

        public override string CommandDescription { get; set; } = "Обновление json-описателей каталога";

        /// <summary>Whether the packages' service files are written first.</summary>
        public bool IsCreateServiceFile { get; set; }

        public UpdateJsonInDirectory(RepositoryModel repository, UserModel user, string directory, bool recursive) : base(repository, user)
        {
            _directory = directory;
            _recursive = recursive;
        }

        public override CommandResult Execute()
        {
            if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
            CommandResult result = new() { IsExecute = true };
            if (!Directory.Exists(_directory))
            {
                result.IsExecute = false;
                result.ErMess = $"Каталог {_directory} не найден.";
                result.ErrorCode = ResultErrorCode.NotFound;
                return result;
            }
            var option = _recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (var file in Directory.EnumerateFiles(_directory, "*", option).Where(f => !RUCommonFunc.CheckWRSFile(f)))
            {
                if (CheckCancellationToken(out ct_res)) return ct_res;
                var command = new UpdateJson(Repository, User, file) { IsSubCommand = true };
                CommandDriver?.SubCommandExecution(command);
            }
            return result;
        }

        public override string ToString() => $"UpdateJsonInDirectory (RepositoryID: {RepositoryID}, {_directory})";
    }
}
