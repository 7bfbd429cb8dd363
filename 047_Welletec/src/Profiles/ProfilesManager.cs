namespace Welletec.Profiles
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Data;
    using Welletec.Profiles.Repositories;

    /// <summary>
    /// Представляет набор инструментов для работы с локальным репозиторием профилей.
    /// </summary>
    public static class ProfilesManager
    {
        /// <summary>
        /// Возвращает все профили.
        /// </summary>
        /// <returns>Коллекция профилей.</returns>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозитория не поддерживается.
        /// </exception>
        public static List<Profile> GetAll()
        {
            // Every public method resolves the current location again, so a change of the current
            // repository is seen on the next call without restarting.
            var repositoryManager = new RepositoriesManager();
            var location = repositoryManager.GetCurrentRepositoryLocation();
            // The version check must come before RepositoryFactory.Open, so no read is made
            // against a schema this library does not support.
            CheckRepository(location);

            var repository = RepositoryFactory.Open(location);
            try
            {
                // ToList forces every Profile to be built inside the try, so a failure during
                // enumeration is also wrapped as a ProfileException.
                return repository.ReadAllProfiles().Select(profile => new Profile(profile, repository)).ToList();
            }
            catch (Exception ex)
            {
                throw new ProfileException(Resources.FailedToReadProfilesList, ex);
            }
        }

        /// <summary>
        /// Открывает профиль по уникальному идентификатору.
        /// </summary>
        /// <param name="id">Уникальный идентификатор профиля.</param>
        /// <returns>Экземпляр <see cref="Profile"/>.</returns>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию или профиль с указанным идентификатором не найден.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозитория не поддерживается.
        /// </exception>
        public static Profile Open(Guid id)
        {
            var repositoryManager = new RepositoriesManager();
            var location = repositoryManager.GetCurrentRepositoryLocation();
            CheckRepository(location);

            var repository = RepositoryFactory.Open(location);
            try
            {
                var model = repository.ReadProfile(id);
                if (model == null)
                {
                    // A missing profile is raised inside the try, so the caller gets it wrapped in
                    // ProfileException and never sees the bare InvalidOperationException.
                    throw new InvalidOperationException(
                                          string.Format(Resources.ProfileWithId_NotFound, id.ToString("N")));
                }

                return new Profile(model, repository);
            }
            catch (Exception ex)
            {
                throw new ProfileException(Resources.FailedToOpenProfile, ex);
            }
        }

        /// <summary>
        /// Проверяет наличие профиля с заданным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <returns>Значение, показывающее, существует ли профиль с указанным идентификатором.</returns>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозитория не поддерживается.
        /// </exception>
        public static bool Exists(Guid id)
        {
            // Unlike GetAll and Open, the version check here sits inside the try, so an
            // UnsupportedVersionException is wrapped in ProfileException.
            try
            {
                var repositoryManager = new RepositoriesManager();
                var location = repositoryManager.GetCurrentRepositoryLocation();
                CheckRepository(location);

                var repository = RepositoryFactory.Open(location);
                var profile = repository.ReadProfile(id);
                return profile != null;
            }
            catch (Exception ex)
            {
                throw new ProfileException(Resources.FailedToCheckProfile, ex);
            }
        }

        /// <summary>
        /// Создает новый профиль.
        /// </summary>
        /// <param name="id">Уникальный идентификатор создаваемого профиля.</param>
        /// <param name="name">Имя создаваемого профиля.</param>
        /// <returns>Экземпляр <see cref="Profile"/>.</returns>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозитория не поддерживается.
        /// </exception>
        public static Profile Create(Guid id, string name)
        {
            try
            {
                var repositoryManager = new RepositoriesManager();
                var location = repositoryManager.GetCurrentRepositoryLocation();
                CheckRepository(location);

                var repository = RepositoryFactory.Open(location);
                var model = new ProfileModel
                {
                    Id = id,
                    Name = name
                };

                // No existence check is made first; what happens with an id that is already used
                // depends on the repository's CreateProfile.
                repository.CreateProfile(model);
                return new Profile(model, repository);
            }
            catch (Exception ex)
            {
                throw new ProfileException(Resources.FailedToCreateProfile, ex);
            }
        }

        /// <summary>
        /// Удаляет профиль с заданным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор профиля.</param>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозитория не поддерживается.
        /// </exception>
        public static void Delete(Guid id)
        {
            try
            {
                var repositoryManager = new RepositoriesManager();
                var location = repositoryManager.GetCurrentRepositoryLocation();
                CheckRepository(location);

                var repository = RepositoryFactory.Open(location);
                repository.DeleteProfile(id);
            }
            catch (Exception ex)
            {
                throw new ProfileException(Resources.FailedToDeleteProfile, ex);
            }
        }

        /// <summary>
        /// Проверяет, поддерживается ли версия репозитория этой библиотекой.
        /// </summary>
        /// <param name="location">Местоположение репозитория.</param>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозитория не поддерживается.
        /// </exception>
        private static void CheckRepository(RepositoryLocation location)
        {
            var manager = RepositoryManagerFactory.Create(location);
            var version = manager.GetVersion();
            // -1 and 0 from GetVersion are treated as markers: -1 means the database was not
            // found, 0 means the version could not be read reliably.
            if (version.Major == -1)
            {
                throw new UnsupportedVersionException(Resources.NoDatabaseWithThisNameFound);
            }

            if (version.Major == 0)
            {
                throw new UnsupportedVersionException(
                    Resources.FailedToGetReliableDatabaseVersionInformation + "\n" +
                    Resources.DatabaseNotContainTableWithVersionOrAccessDenied);
            }

            // Only major and minor must match Versions.Current; for example, with a current 3.2, a
            // store at 3.2.7 is accepted and 3.1 is refused.
            if (version.Major != Versions.Current.Major || version.Minor != Versions.Current.Minor)
            {
                throw new UnsupportedVersionException(
                    string.Format(Resources.DatabaseWithVersionInfo_NotSupported, version.ToString()));
            }
        }
    }
}
