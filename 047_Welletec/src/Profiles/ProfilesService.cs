namespace Welletec.Profiles
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Data;
    using Welletec.Profiles.Repositories;

    /// <summary>
    /// Инструменты для работы с профилями.
    /// </summary>
    public class ProfilesService
    {
        /// <summary>
        /// Возвращает все профили текущего репозитория.
        /// </summary>
        /// <returns>Коллекция профилей.</returns>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">Версия репозиторий не поддерживается.</exception>
        public List<ProfileModel> GetProfiles()
        {
            try
            {
                return OpenRepository().ReadAllProfiles();
            }
            catch (Exception ex) when (!(ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfilesList, ex);
            }
        }

        /// <summary>
        /// Получает профиль по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор профиля.</param>
        /// <returns>Информация о профиле.</returns>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="NotFoundException">Профиль не найден.</exception>
        /// <exception cref="UnsupportedVersionException">Версия репозиторий не поддерживается.</exception>
        public ProfileModel GetProfile(Guid id)
        {
            try
            {
                var profile = OpenRepository().ReadProfile(id);
                if (profile == null)
                {
                    // NotFoundException and UnsupportedVersionException pass through the filtered
                    // catch unchanged, while every other failure is wrapped in ProfileException.
                    throw new NotFoundException(string.Format(Resources.ProfileWithId_NotFound, id));
                }

                return profile;
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfile, ex);
            }
        }

        /// <summary>
        /// Создает профиль.
        /// </summary>
        /// <param name="profile">Модель профиля.</param>
        /// <exception cref="ArgumentNullException"><paramref name="profile"/> - <see langword="null"/>.</exception>
        /// <exception cref="DuplicatedItemException">Профиль уже существует.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">Версия репозиторий не поддерживается.</exception>
        public void CreateProfile(ProfileModel profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            try
            {
                var repository = OpenRepository();
                // The existence check and the insert are separate calls, so two callers creating
                // the same id at the same moment can both pass this check.
                if (repository.ReadProfile(profile.Id) != null)
                {
                    throw new DuplicatedItemException(string.Format(Resources.ProfileWithId_AlreadyExists, profile.Id));
                }

                repository.CreateProfile(profile);
            }
            catch (Exception ex) when (!(ex is DuplicatedItemException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToCreateProfile, ex);
            }
        }

        /// <summary>
        /// Удаляет профиль.
        /// </summary>
        /// <param name="id">Идентификатор профиля.</param>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">Версия репозиторий не поддерживается.</exception>
        public void DeleteProfile(Guid id)
        {
            try
            {
                OpenRepository().DeleteProfile(id);
            }
            catch (Exception ex) when (!(ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToDeleteProfile, ex);
            }
        }

        /// <summary>
        /// Получает информацию о секциях указанного профиля.
        /// </summary>
        /// <param name="profileId">Идентификатор профиля.</param>
        /// <returns>Информация о секциях.</returns>
        /// <exception cref="NotFoundException">Профиль не найден.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public List<ProfileNodeModel> GetSections(Guid profileId)
        {
            try
            {
                var repository = OpenRepository();
                if (repository.ReadProfile(profileId) == null)
                {
                    throw new NotFoundException(string.Format(Resources.ProfileWithId_NotFound, profileId));
                }

                return repository.ReadProfileNodes(profileId);
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfileSections, ex);
            }
        }

        /// <summary>
        /// Получает информацию об узле указанного профиля.
        /// </summary>
        /// <param name="id">Идентификатор узла.</param>
        /// <returns>Информация об узле.</returns>
        /// <exception cref="NotFoundException">Узел не найден.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public ProfileNodeModel GetNode(int id)
        {
            try
            {
                var node = OpenRepository().ReadNode(id);
                if (node == null)
                {
                    throw new NotFoundException(string.Format(Resources.Node_NotFoundInProfile, id));
                }

                return node;
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfileNode, ex);
            }
        }

        /// <summary>
        /// Получает информацию об узле указанного профиля, расположенного по указанному пути.
        /// </summary>
        /// <param name="profileId">Идентификатор профиля.</param>
        /// <param name="path">Путь до узла профиля.<br/>
        /// Путь начинается с названия секции, за которым через "/" следуют имена узлов.
        /// Секция с пустым именем обозначается "_".
        /// Название секции можно получить из метода GetSections.</param>
        /// <returns>Информация об узле.</returns>
        /// <exception cref="NotFoundException">Узел не найден.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public ProfileNodeModel GetNode(Guid profileId, string path)
        {
            // This argument check runs before the try, so the ArgumentException reaches the caller
            // unwrapped.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Не задан путь до узла профиля.");
            }

            try
            {
                var profilePathSplitterindex = path.IndexOf('/');
                // A path with no "/" is treated as a bare section name; the appended "/" makes the
                // remainder empty, so the section itself is returned.
                if (profilePathSplitterindex < 0)
                {
                    profilePathSplitterindex = path.Length;
                    path += "/";
                }

                var repository = OpenRepository();

                var sectionName = path.Substring(0, profilePathSplitterindex);

                if (repository.ReadProfile(profileId) == null)
                {
                    throw new NotFoundException(string.Format(Resources.ProfileWithId_NotFound, profileId));
                }

                var sections = repository.ReadProfileNodes(profileId);

                // A profile with no sections cannot satisfy any path, so this fails early without
                // running the name search.
                if (sections.Count == 0)
                {
                    throw new NotFoundException(Resources.ProfileNodeNotFoundByPath);
                }

                ProfileNodeModel section;
                if (sectionName == "_")
                {
                    // "_" stands for the section with a null or empty name, because an empty first
                    // path segment cannot be told apart from a missing one.
                    section = sections.FirstOrDefault(item => string.IsNullOrEmpty(item.Name));
                }
                else
                {
                    // Section and node names here are compared exactly, with case, while the
                    // create and update duplicate checks ignore case, so "Main" will not find a
                    // node stored as "main".
                    section = sections.FirstOrDefault(item => item.Name == sectionName);
                }

                if (section == null)
                {
                    throw new NotFoundException(Resources.ProfileNodeNotFoundByPath);
                }

                // Empty entries are dropped, so "Main//Sub/" walks the same nodes as "Main/Sub".
                var pathItems = path.Substring(profilePathSplitterindex + 1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                var node = section;
                foreach(var pathItem in pathItems)
                {
                    // Each step makes one repository call, so a path of depth n costs n calls to
                    // ReadChildNodes after the section lookup.
                    node = repository.ReadChildNodes(node.Id).FirstOrDefault(item => item.Name == pathItem);
                    if (node == null)
                    {
                        throw new NotFoundException(Resources.ProfileNodeNotFoundByPath);
                    }
                }

                return node;
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfileNode, ex);
            }
        }

        /// <summary>
        /// Получает дочерние узлы указанного узла.
        /// </summary>
        /// <param name="parentId">Идентификатор родительского узла.</param>
        /// <returns>Информация о дочерних узлах.</returns>
        /// <exception cref="NotFoundException">Узел не найден.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public List<ProfileNodeModel> GetNodes(int parentId)
        {
            try
            {
                var repository = OpenRepository();
                if (repository.ReadNode(parentId) == null)
                {
                    throw new NotFoundException(Resources.ProfileNodeParentNodeNotFound);
                }

                return repository.ReadChildNodes(parentId);
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfileNodeChildNodes, ex);
            }
        }

        /// <summary>
        /// Создает новый узел.
        /// </summary>
        /// <param name="node">Информация об узле.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> - <see langword="null"/>.</exception>
        /// <exception cref="NotFoundException">Родительский узел не найден.</exception>
        /// <exception cref="DuplicatedItemException">В родительском узле есть узел с таким именем.</exception>
        /// <exception cref="ValidationException">В модели узла есть одно или несколько неверных полей.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public void CreateNode(ProfileNodeModel node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            // The errors are collected by field name so that ValidationException can report all
            // invalid fields at once; at present only Name is checked.
            var exceptions = new Dictionary<string, string[]>();
            if (string.IsNullOrWhiteSpace(node.Name))
            {
                exceptions.Add(nameof(node.Name), new[] { Resources.NodeNameMustNotBeEmpty });
            }

            if (exceptions.Count > 0)
            {
                throw new ValidationException(exceptions);
            }

            try
            {
                var repository = OpenRepository();
                if (repository.ReadProfile(node.ProfileId) == null)
                {
                    throw new NotFoundException(string.Format(Resources.ProfileWithId_NotFound, node.ProfileId));
                }

                // ParentId is checked only for existence; nothing checks that the parent belongs
                // to node.ProfileId.
                if (repository.ReadNode(node.ParentId) == null)
                {
                    throw new NotFoundException(Resources.ProfileNodeParentNodeNotFound);
                }

                var childNodes = repository.ReadChildNodes(node.ParentId);
                // Names are compared ignoring case, so "Main" and "main" cannot exist side by side
                // under the same parent.
                if (childNodes.Any(item => item.Name.Equals(node.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new DuplicatedItemException(Resources.NodeWithSomeNameAlreadyExists);
                }

                repository.CreateNode(node);
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is DuplicatedItemException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToCreateProfileNode, ex);
            }
        }

        /// <summary>
        /// Обновляет информацию об узле.
        /// </summary>
        /// <param name="node">Информация об узле.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> - <see langword="null"/>.</exception>
        /// <exception cref="NotFoundException">Родительский узел не найден.</exception>
        /// <exception cref="DuplicatedItemException">В родительском узле есть узел с таким именем.</exception>
        /// <exception cref="ValidationException">В модели узла есть одно или несколько неверных полей.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public void UpdateNode(ProfileNodeModel node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            var exceptions = new Dictionary<string, string[]>();
            if (string.IsNullOrWhiteSpace(node.Name))
            {
                exceptions.Add(nameof(node.Name), new[] { Resources.NodeNameMustNotBeEmpty });
            }

            if (exceptions.Count > 0)
            {
                throw new ValidationException(exceptions);
            }

            try
            {
                var repository = OpenRepository();
                if (repository.ReadProfile(node.ProfileId) == null)
                {
                    throw new NotFoundException(string.Format(Resources.ProfileWithId_NotFound, node.ProfileId));
                }

                if (repository.ReadNode(node.ParentId) == null)
                {
                    throw new NotFoundException(Resources.ProfileNodeParentNodeNotFound);
                }

                var childNodes = repository.ReadChildNodes(node.ParentId);
                // The node's own Id is excluded, so saving a node under its current name, or with
                // only its case changed, is not treated as a duplicate.
                if (childNodes.Any(item => item.Name.Equals(node.Name, StringComparison.OrdinalIgnoreCase) && item.Id != node.Id))
                {
                    throw new DuplicatedItemException(Resources.NodeWithSomeNameAlreadyExists);
                }

                repository.UpdateNode(node);
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is DuplicatedItemException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToCreateProfileNode, ex);
            }
        }

        /// <summary>
        /// Удаляет указанный узел.
        /// </summary>
        /// <param name="id">Идентификатор узла.</param>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public void DeleteNode(int id)
        {
            try
            {
                OpenRepository().DeleteNode(id);
            }
            catch (Exception ex) when (!(ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToDeleteProfileNode, ex);
            }
        }

        /// <summary>
        /// Получает информацию о параметре указанного профиля.
        /// </summary>
        /// <param name="id">Идентификатор параметра.</param>
        /// <returns>Информация о параметре.</returns>
        /// <exception cref="NotFoundException">Параметр не найден.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public ProfileParameterModel GetParameter(int id)
        {
            try
            {
                var parameter = OpenRepository().ReadParameter(id);
                if (parameter == null)
                {
                    throw new NotFoundException(Resources.ParameterNotFoundInProfile);
                }

                return parameter;
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfileParameter, ex);
            }
        }

        /// <summary>
        /// Получает информацию о параметре указанного профиля, расположенного по указанному пути.
        /// </summary>
        /// <param name="profileId">Идентификатор профиля.</param>
        /// <param name="path">Путь до параметра профиля.<br/>
        /// Путь начинается с названия секции, за которым через "/" следуют имена узлов;
        /// последним элементом пути является имя параметра.
        /// Секция с пустым именем обозначается "_".
        /// Название секции можно получить из метода GetSections.</param>
        /// <returns>Информация о параметре.</returns>
        /// <exception cref="NotFoundException">Параметр не найден.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public ProfileParameterModel GetParameter(Guid profileId, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Не задан путь до параметра профиля.");
            }

            // The last "/" separates the node path from the parameter name; for "Main/Sub/Timeout"
            // the node path is "Main/Sub" and the name is "Timeout".
            var paramSplitterIndex = path.LastIndexOf('/');
            if (paramSplitterIndex < 0)
            {
                throw new ArgumentException("Путь до параметра профиля имеет неверный формат.");
            }

            try
            {
                var parameterName = path.Substring(paramSplitterIndex + 1, path.Length - paramSplitterIndex - 1);
                var nodePath = path.Substring(0, paramSplitterIndex);
                // GetNode throws ProfileException on its own failures; such an exception is not a
                // NotFoundException, so it is wrapped a second time here.
                var node = GetNode(profileId, nodePath);
                // The parameter name is compared exactly, with case, unlike the case-insensitive
                // duplicate check in CreateParameter.
                var parameter = GetParameters(node.Id).FirstOrDefault(item => item.Name == parameterName);
                if (parameter == null)
                {
                    throw new NotFoundException(Resources.ParameterNotFoundInProfile);
                }

                return parameter;
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfileNode, ex);
            }
        }

        /// <summary>
        /// Получает параметры указанного узла указанного профиля.
        /// </summary>
        /// <param name="nodeId">Идентификатор парентного узла.</param>
        /// <returns>Информация о параметрах.</returns>
        /// <exception cref="NotFoundException">Узел не найден.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public List<ProfileParameterModel> GetParameters(int nodeId)
        {
            try
            {
                var repository = OpenRepository();
                if (repository.ReadNode(nodeId) == null)
                {
                    throw new NotFoundException(Resources.ProfileParameterParentNodeNotFound);
                }

                return repository.ReadNodeParameters(nodeId);
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfileNodeParameters, ex);
            }
        }
        
        /// <summary>
        /// Создает новый параметр.
        /// </summary>
        /// <param name="parameter">Информация о параметре.</param>
        /// <exception cref="ArgumentNullException"><paramref name="parameter"/> - <see langword="null"/>.</exception>
        /// <exception cref="NotFoundException">Родительский узел не найден.</exception>
        /// <exception cref="DuplicatedItemException">В родительском узле есть параметр с таким именем.</exception>
        /// <exception cref="ValidationException">В модели параметра есть одно или несколько неверных полей.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public void CreateParameter(ProfileParameterModel parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            var exceptions = new Dictionary<string, string[]>();
            if (string.IsNullOrWhiteSpace(parameter.Name))
            {
                exceptions.Add(nameof(parameter.Name), new[] { Resources.ParameterNameMustNotBeEmpty });
            }

            if (exceptions.Count > 0)
            {
                throw new ValidationException(exceptions);
            }

            try
            {
                var repository = OpenRepository();
                if (repository.ReadNode(parameter.NodeId) == null)
                {
                    throw new NotFoundException(Resources.ProfileParameterParentNodeNotFound);
                }

                var nodeParameters = repository.ReadNodeParameters(parameter.NodeId);
                if (nodeParameters.Any(item => item.Name.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new DuplicatedItemException(Resources.ParameterWithSomeNameAlreadyExists);
                }

                repository.CreateParameter(parameter);
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is DuplicatedItemException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToCreateProfileParameter, ex);
            }
        }

        /// <summary>
        /// Обновляет информацию параметра.
        /// </summary>
        /// <param name="parameter">Информация о параметре.</param>
        /// <exception cref="ArgumentNullException"><paramref name="parameter"/> - <see langword="null"/>.</exception>
        /// <exception cref="NotFoundException">Родительский узел или параметр не найден.</exception>
        /// <exception cref="DuplicatedItemException">В родительском узле есть параметр с таким именем.</exception>
        /// <exception cref="ValidationException">В модели параметра есть одно или несколько неверных полей.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public void UpdateParameter(ProfileParameterModel parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            var exceptions = new Dictionary<string, string[]>();
            if (string.IsNullOrWhiteSpace(parameter.Name))
            {
                exceptions.Add(nameof(parameter.Name), new[] { Resources.ParameterNameMustNotBeEmpty });
            }

            if (exceptions.Count > 0)
            {
                throw new ValidationException(exceptions);
            }

            try
            {
                var repository = OpenRepository();
                if (repository.ReadNode(parameter.NodeId) == null)
                {
                    throw new NotFoundException(Resources.ProfileParameterParentNodeNotFound);
                }

                var nodeParameters = repository.ReadNodeParameters(parameter.NodeId);
                // The parameter must already belong to the given NodeId, so an update cannot move
                // a parameter to another node.
                if (nodeParameters.All(item => item.Id != parameter.Id))
                {
                    throw new NotFoundException(Resources.ParameterNotFoundInProfile);
                }

                if (nodeParameters.Any(item => item.Name.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase) && item.Id != parameter.Id))
                {
                    throw new DuplicatedItemException(Resources.ParameterWithSomeNameAlreadyExists);
                }

                repository.UpdateParameter(parameter);
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is DuplicatedItemException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToCreateProfileNode, ex);
            }
        }

        /// <summary>
        /// Удаляет указанный параметр.
        /// </summary>
        /// <param name="id">Идентификатор параметра.</param>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public void DeleteParameter(int id)
        {
            try
            {
                OpenRepository().DeleteParameter(id);
            }
            catch (Exception ex) when (!(ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToDeleteProfileNode, ex);
            }
        }

        /// <summary>
        /// Получает значение параметра.
        /// </summary>
        /// <param name="id">Идентификатор параметра.</param>
        /// <returns>Значение параметра.</returns>
        /// <exception cref="NotFoundException">Параметр не найден.</exception>
        /// <exception cref="ProfileException">Не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public object GetParameterValue(int id)
        {
            try
            {
                var repository = OpenRepository();
                var parameter = repository.ReadParameter(id);
                if (parameter == null)
                {
                    throw new NotFoundException(Resources.ParameterNotFoundInProfile);
                }

                // The stored ValueType decides how the value is read, so the type of the object
                // returned follows the parameter's type.
                return repository.ReadParameterValue(id, parameter.ValueType);
            }
            catch (Exception ex) when (!(ex is NotFoundException || ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToReadProfileParameterValue, ex);
            }
        }

        /// <summary>
        /// Задает значение параметра.
        /// </summary>
        /// <param name="id">Идентификатор параметра.</param>
        /// <param name="value">Новое значение параметра.</param>
        /// <exception cref="ProfileException">Параметр не найден или не удается получить доступ к репозиторию.</exception>
        /// <exception cref="UnsupportedVersionException">
        /// Версия репозиторий не поддерживается.
        /// </exception>
        public void SetParameterValue(int id, string value)
        {
            try
            {
                var repository = OpenRepository();
                var parameter = repository.ReadParameter(id);
                if (parameter == null)
                {
                    throw new NotFoundException(Resources.ParameterNotFoundInProfile);
                }

                object convertedValue;
                // The string is converted to the parameter's stored type before it is written; for
                // example "42" becomes an Int32 and a Binary value must be Base64 text.
                switch (parameter.ValueType)
                {
                    case ProfileParameterValueType.Int:
                        // Convert.ToInt32 and the other numeric conversions use the current
                        // culture and return 0 for null, so a null value is stored as zero.
                        convertedValue = Convert.ToInt32(value);
                        break;
                    case ProfileParameterValueType.Long:
                        convertedValue = Convert.ToInt64(value);
                        break;
                    case ProfileParameterValueType.Double:
                        convertedValue = Convert.ToDouble(value);
                        break;
                    case ProfileParameterValueType.String:
                        convertedValue = value;
                        break;
                    case ProfileParameterValueType.Binary:
                        convertedValue = Convert.FromBase64String(value);
                        break;
                    default:
                        // A value type outside the listed cases is rejected before anything is
                        // written.
                        throw new ArgumentOutOfRangeException();
                }

                repository.UpdateParameterValue(id, parameter.ValueType, convertedValue);
            }
            catch (Exception ex) when (!(ex is UnsupportedVersionException))
            {
                throw new ProfileException(Resources.FailedToWriteProfileParameterValue, ex);
            }
        }
        
        /// <summary>
        /// Открывает текущий репозиторий.
        /// </summary>
        /// <returns>Репозиторий.</returns>
        /// <exception cref="UnsupportedVersionException">Версия репозиторий не поддерживается.</exception>
        private static IRepository OpenRepository()
        {
            var repositoryManager = new RepositoriesManager();
            var location = repositoryManager.GetCurrentRepositoryLocation();
            // Here the repository's status decides whether it can be used, while ProfilesManager
            // compares version numbers itself; UpdateRequired is refused as well.
            var status = repositoryManager.GetRepositoryStatus(location);
            switch (status)
            {
                case RepositoryStatus.NotExists:
                    throw new UnsupportedVersionException(Resources.NoDatabaseWithThisNameFound);
                case RepositoryStatus.Unsupported:
                    throw new UnsupportedVersionException(
                        Resources.FailedToGetReliableDatabaseVersionInformation + "\n" +
                        Resources.DatabaseNotContainTableWithVersionOrAccessDenied);
                case RepositoryStatus.UpdateRequired:
                    throw new UnsupportedVersionException(Resources.DatabaseRequiredUpdate);
            }

            // Any other status falls through and the repository is opened.
            return RepositoryFactory.Open(location);
        }
    }
}
