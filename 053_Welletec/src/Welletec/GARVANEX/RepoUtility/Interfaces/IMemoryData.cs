using WebApplicationRazor.Models;
using Welletec.GARVANEX.RepoUtility.Models;

namespace Welletec.GARVANEX.RepoUtility.Interfaces
{
    /// <summary>Signed-in sessions and the repositories they see (implemented by MemoryData).</summary>
    public interface IMemoryData
    {
        UserManager UserManager { get; }
        RepositoryManager RepositoryManager { get; }
        bool AddLoggedInUser(UserModel user, bool isDomainAdmin = false);
        bool UpdateUser(UserModel user, string sessionID);
        UserModel? GetUserByID(string id);
        List<UserModel> GetAllowedUsers(string sessionID);
        UserModel? GetAllowedUser(string login);
        bool RemoveUserBySessionID(string id);
        bool UserClosedPage(string id);
        Task<bool> AddRepositoryAsync(RepositoryModel repository, string sessionID);
        Task<bool> UpdateRepositoryAsync(RepositoryModel repository, string sessionID);
        RepositoryModel? GetRepository(int id, string sessionID);
        RepositoryModel? GetFirstRepository(string sessionID);
        Task<bool> RemoveRepositoryAsync(int id, string sessionID);
        List<RepositoryModel> GetRepositories(string sessionID);
        string GetLastErrorMessage(string sessionID);
        void SetAvailable(int repoID, bool isAvailable);
    }

    /// <summary>Makes the descriptor (StorageItem) of a file put into a repository.</summary>
    public interface IStorageItemCreator
    {
        string ProductName { get; }
        string ErrorMessage { get; }
        List<string> AllowedExtensions { get; }
        StaticClasses.StorageListTags Tag { get; }
        Microsoft.Extensions.Logging.ILogger Logger { get; set; }
        IRepositoryCommand? GetNextCommand();
        Welletec.GARVANEX.Common.StorageItem? CreateItem(RepositoryModel repository);
        string GetTargetShareFilePath();
        bool Initial(FileInfo fileInfo, string repoSharePath, Models.Helpers.FileData fileData);
    }
}
