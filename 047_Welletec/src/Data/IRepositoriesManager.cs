/*
 * A contract for managing data repositories addressed by RepositoryLocation. It can describe
 * itself, report a location's status, and get or set the current location. It can also create,
 * update, import or export a repository. These four operations report text progress through an
 * IProgress<string>.
 */
using System;

namespace Welletec.Data
{
    public interface IRepositoriesManager
    {
        RepositoriesManagerDescription GetDescription();

        RepositoryStatus GetRepositoryStatus(RepositoryLocation location);
        RepositoryLocation GetCurrentRepositoryLocation();
        void SetCurrentRepositoryLocation(RepositoryLocation location);

        void CreateRepository(RepositoryLocation location, IProgress<string> progress);
        void UpdateRepository(RepositoryLocation location, IProgress<string> progress);
        void ImportRepository(RepositoryLocation location, RepositoryLocation fromLocation, IProgress<string> progress);
        void ExportRepository(RepositoryLocation location, RepositoryLocation toLocation, IProgress<string> progress);
    }
}
