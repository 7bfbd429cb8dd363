using Welletec.Data;

namespace Welletec.Profiles.Repositories
{
    /// <summary>
    /// Определяет операции для создания хранилища профилей и импорта и экспорта данных.
    /// </summary>
    internal interface IRepositoryManager
    {
        /// <summary>
        /// Compare this version to decide whether Update is needed.
        /// </summary>
        VersionInfo GetVersion();
        void Create();
        void Update();
        /// <summary>
        /// Import reads from the given location and Export writes to it.
        /// </summary>
        void Import(RepositoryLocation location);
        void Export(RepositoryLocation location);
    }
}
