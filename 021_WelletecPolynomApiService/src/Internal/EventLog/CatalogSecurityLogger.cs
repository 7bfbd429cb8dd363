namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    /// <summary>
    /// Предоставляет методы для логирования изменений, вносимых в права доступа к каталогам
    /// </summary>
    public class CatalogSecurityLogger
    {
        private readonly EventLogger _logger;

        /// <summary>
        /// Создает новый экземпляр объекта
        /// </summary>
        /// <param name="logger">Экземпляр EventLogger</param>
        public CatalogSecurityLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Логирует операции с правами доступа к каталогу
        /// </summary>
        /// <param name="action">Действие, изменяющее права доступа к каталогу</param>
        /// <param name="catalog">Каталог, права к которому были добавлены</param>
        /// <param name="role">Роль, которой были предоставлены права</param>
        public void LogRightAdding(Action action, ICatalog catalog, IRole role)
        {
            // Names are read before the action runs, so the records keep the names the catalog and
            // role had before the change, even if the action renames or detaches them.
            var catalogName = catalog.Name;
            var roleName = role.Name;

            // A "RoleAdding" record is written before the action, so the journal shows the attempt
            // even when the action then throws; success adds a second record.
            _logger.AddEventRecord(EventKind.RoleAddingIntoCatalogSecurity, new string[] { roleName, catalogName },
                catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

            try
            {
                // Any exception from the action is logged and then rethrown with its original
                // stack by the bare throw, so callers see the same failure as without logging.
                action.Invoke();

                _logger.AddEventRecord(EventKind.RoleAddedIntoCatalogSecurity, new string[] { roleName, catalogName },
                catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            }
            catch (Exception e)
            {
                // The error record repeats the role and catalog names and adds the exception
                // message as the last parameter.
                _logger.AddErrorRecord(EventKind.RoleAddingIntoCatalogSecurityError, new string[] { roleName, catalogName, e.Message },
                catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

                // If AddErrorRecord itself throws, that exception replaces the action's exception.
                throw;
            }
        }

        /// <summary>
        /// Логирует операции с правами доступа к каталогу
        /// </summary>
        /// <param name="action">Действие, изменяющее права доступа к каталогу</param>
        /// <param name="catalog">Каталог, права к которому были удалены</param>
        /// <param name="role">Роль, у которой были удалены права</param>
        public void LogRightRemoving(Action action, ICatalog catalog, IRole role)
        {
            var catalogName = catalog.Name;
            var roleName = role.Name;

            // As with adding, the attempt is journaled first, so a failed removal leaves an
            // attempt record plus an error record but no "Removed" record.
            _logger.AddEventRecord(EventKind.RoleRemovingFromCatalogSecurity, new string[] { roleName, catalogName },
                catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

            try
            {
                action.Invoke();

                _logger.AddEventRecord(EventKind.RoleRemovedFromCatalogSecurity, new string[] { roleName, catalogName },
                catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.RoleRemovingFromCatalogSecurityError, new string[] { roleName, catalogName, e.Message },
                catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

                throw;
            }
        }

        /// <summary>
        /// Логирует операции с правами доступа к каталогу
        /// </summary>
        /// <param name="action">Действие, изменяющее права доступа к каталогу</param>
        /// <param name="catalog">Каталог, права к которому были изменены</param>
        /// <param name="role">Роль, у которой были изменены права</param>
        /// <param name="rightLevel">Новый уровень прав</param>
        public void LogRightSetting(Action action, ICatalog catalog, IRole role, RightLevel rightLevel)
        {
            var catalogName = catalog.Name;
            var roleName = role.Name;

            // The display name is resolved before the action, so a failing lookup throws before
            // the action runs and no record is written.
            var rightLevelString = AccessControlLogger.GetRightLevelDisplayName(rightLevel);

            // Unlike adding and removing, setting a right writes no record before the action: a
            // success leaves one record, a failure leaves only the error record.
            try
            {
                action.Invoke();

                // The parameter order here is role, level, catalog; the error record keeps this
                // order and appends the message.
                _logger.AddEventRecord(EventKind.RoleCatalogSecurityRightOverriding, new string[] { roleName, rightLevelString, catalogName },
                    catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.RoleCatalogSecurityRightOverridingError, new string[] { roleName, rightLevelString, catalogName, e.Message },
                    catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

                throw;
            }
        }

        /// <summary>
        /// Логирует операции с правами доступа к концепции или одному из ее атрибутов в каталоге
        /// </summary>
        /// <param name="action">Действие, изменяющее права доступа</param>
        /// <param name="catalog">Каталог, в котором предоставлены права</param>
        /// <param name="concept">Концепция, которой предоставлены права</param>
        public void LogConceptRightAdded(Action action, ICatalog catalog, IConcept concept)
        {
            var catalogName = catalog.Name;
            var conceptName = concept.Name;

            try
            {
                action.Invoke();

                // The success record lists catalog then concept, but the error record lists
                // concept then catalog; each order must match the text of its own EventKind.
                _logger.AddEventRecord(EventKind.ConceptAddingIntoCatalogSecurity, new string[] { catalogName, conceptName },
                    catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            }
            catch (Exception e)
            {
                // This error record puts the concept name first, the reverse of the success record
                // above.
                _logger.AddErrorRecord(EventKind.ConceptAddingIntoCatalogSecurityError, new string[] { conceptName, catalogName, e.Message },
                    catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

                throw;
            }
        }

        /// <summary>
        /// Логирует операции с правами доступа к концепции или одному из ее атрибутов в каталоге
        /// </summary>
        /// <param name="action">Действие, изменяющее права доступа</param>
        /// <param name="catalog">Каталог, в котором отменены права</param>
        /// <param name="concept">Концепция, у которой отменены права</param>
        public void LogConceptRightRemoved(Action action, ICatalog catalog, IConcept concept)
        {
            var catalogName = catalog.Name;
            var conceptName = concept.Name;

            try
            {
                action.Invoke();

                // This uses the same catalog, concept order as the success record in
                // LogConceptRightAdded; the error record again puts the concept first.
                _logger.AddEventRecord(EventKind.ConceptRemovingFromCatalogSecurity, new string[] { catalogName, conceptName },
                    catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.ConceptRemovingFromCatalogSecurityError, new string[] { conceptName, catalogName, e.Message },
                    catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

                throw;
            }
        }

        /// <summary>
        /// Логирует операции с правами доступа к концепции или одному из ее атрибутов в каталоге
        /// </summary>
        /// <param name="action">Действие, изменяющее права доступа</param>
        /// <param name="catalog">Каталог, в котором изменяются права</param>
        /// <param name="concept">Концепция, для которой изменяется переопределение</param>
        /// <param name="role">Роль, для которой изменяется переопределение</param>
        /// <param name="newValue">Новое значение: true/false</param>
        public void LogConceptRightOverriding(Action action, ICatalog catalog, IConcept concept, IRole role, bool newValue)
        {
            var catalogName = catalog.Name;
            var conceptName = concept.Name;
            var roleName = role.Name;

            try
            {
                action.Invoke();

                // newValue only selects between the On and Off event kinds; the value itself is
                // not written to the parameters.
                _logger.AddEventRecord(newValue ? EventKind.CatalogSecurityConceptInheritanceOverridingOn : EventKind.CatalogSecurityConceptInheritanceOverridingOff,
                    new string[] { roleName, conceptName, catalogName }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            }
            catch (Exception e)
            {
                // The error kind follows the same On/Off choice, so a failed switch-off is
                // journaled as an Off error.
                _logger.AddErrorRecord(newValue ? EventKind.CatalogSecurityConceptInheritanceOverridingOnError : EventKind.CatalogSecurityConceptInheritanceOverridingOffError,
                    new string[] { roleName, conceptName, catalogName, e.Message }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

                throw;
            }
        }

        /// <summary>
        /// Логирует операции с правами доступа к концепции или одному из ее атрибутов в каталоге
        /// </summary>
        /// <param name="action">Действие, изменяющее права доступа</param>
        /// <param name="catalog">Каталог, в котором изменяются права</param>
        /// <param name="concept">Концепция, для которой изменяется переопределение</param>
        /// <param name="role">Роль, для которой изменяется переопределение</param>
        /// <param name="rightLevel">Новое значение уровня доступа</param>
        public void LogConceptRightSetting(Action action, ICatalog catalog, IConcept concept, IRole role, RightLevel rightLevel)
        {
            var catalogName = catalog.Name;
            var conceptName = concept.Name;
            var roleName = role.Name;
            // As in LogRightSetting, this runs before the try, so a failure here is not journaled.
            var rightLevelString = AccessControlLogger.GetRightLevelDisplayName(rightLevel);

            try
            {
                action.Invoke();

                // Records are tied to the catalog's ObjectId, TypeId and Reference.Id, not to the
                // concept or role.
                _logger.AddEventRecord(EventKind.CatalogSecurityConceptRightOverriding,
                    new string[] { roleName, rightLevelString, conceptName, catalogName }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.CatalogSecurityConceptRightOverridingError,
                    new string[] { roleName, rightLevelString, conceptName, catalogName, e.Message }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);

                throw;
            }
        }
    }
}
