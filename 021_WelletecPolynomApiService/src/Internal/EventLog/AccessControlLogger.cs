/*
 * Routes each access-control change to the security logger that matches the runtime kind of the
 * affected catalog or group, taking that logger from a shared EventLoggersSource. Every public
 * method receives the change itself as an Action, along with the item, role, concept or new value
 * that describe it. It hands all of these to the chosen logger instead of running the action here.
 * When the item matches none of the known interfaces, the action is run directly and this class
 * records nothing for it. The only state is the source passed to the constructor, and a static
 * helper turns a RightLevel into Russian display text.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
    /// <summary>
    /// Класс для логгирования операций доступа.
    /// </summary>
    public class AccessControlLogger
    {
        /// <summary>
        /// Holds the per-kind security loggers that every dispatch reads. The property for a
        /// matched case must return a logger, since it is called without a null check and a missing
        /// logger would throw at that call.
        /// </summary>
        private readonly EventLoggersSource _source;

        /// <summary>
        /// Конструктор для <see cref="AccessControlLogger"/>.
        /// </summary>
        /// <param name="source">Хранилище логгеров</param>
        public AccessControlLogger(EventLoggersSource source)
        {
            // Stored without a null check. A null source only fails once a case matches and its
            // logger is read; default branches never touch it, so unknown items still have their
            // change applied.
            _source = source;
        }

        #region IBaseCatalog

        /// <summary>
        /// Логгирует добавление права для BaseCatalog.
        /// </summary>
        /// <param name="action">Добавление права</param>
        /// <param name="baseCatalog">Базовый справочник</param>
        /// <param name="role">Роль</param>
        public void LogBaseCatalogRightAdding(Action action, IBaseCatalog baseCatalog, IRole role)
        {
            // Type patterns are tried top to bottom and the first match wins. An object
            // implementing both ICatalog and IDocumentCatalog would therefore go only to the
            // catalog logger. A null baseCatalog matches no type pattern and falls through to
            // default.
            switch (baseCatalog)
            {
                case ICatalog catalog:
                    _source.CatalogSecurityLogger.LogRightAdding(action, catalog, role);
                    break;
                case IDocumentCatalog documentCatalog:
                    _source.DocumentCatalogSecurityLogger.LogRightAdding(action, documentCatalog, role);
                    break;
                case IViewpointCatalog viewpointCatalog:
                    _source.ViewpointCatalogSecurityLogger.LogRightAdding(action, viewpointCatalog, role);
                    break;
                default:
                    // Unknown catalog kinds and null still get the right added, just with no
                    // event. Without this call the change would be silently dropped for them.
                    action();
                    break;
            }
        }

        /// <summary>
        /// Логгирует удаление права для BaseCatalog.
        /// </summary>
        /// <param name="action">Удаление права</param>
        /// <param name="baseCatalog">Базовый справочник</param>
        /// <param name="role">Роль</param>
        public void LogBaseCatalogRightRemoving(Action action, IBaseCatalog baseCatalog, IRole role)
        {
            // Uses the same three-way routing and order as LogBaseCatalogRightAdding, so adding
            // and removing a right on one catalog always reach the same logger.
            switch (baseCatalog)
            {
                case ICatalog catalog:
                    _source.CatalogSecurityLogger.LogRightRemoving(action, catalog, role);
                    break;
                case IDocumentCatalog documentCatalog:
                    _source.DocumentCatalogSecurityLogger.LogRightRemoving(action, documentCatalog, role);
                    break;
                case IViewpointCatalog viewpointCatalog:
                    _source.ViewpointCatalogSecurityLogger.LogRightRemoving(action, viewpointCatalog, role);
                    break;
                default:
                    // Like the adding case, the removal still happens for unmatched or null
                    // catalogs, only without a log entry.
                    action();
                    break;
            }
        }

        #endregion IBaseCatalog

        #region IStructureItemWithSecurity

        /// <summary>
        /// Логгирует установку права для IStructureItemWithSecurity.
        /// </summary>
        /// <param name="action">Установка права</param>
        /// <param name="structureItemWithSecurity">Элемент иерархии</param>
        /// <param name="role">Роль</param>
        /// <param name="rightLevel">Новый уровень прав</param>
        public void LogStructureRightSetting(Action action, IStructureItemWithSecurity structureItemWithSecurity, IRole role,
            RightLevel rightLevel)
        {
            // Covers six kinds: the three catalog interfaces and the three group interfaces.
            // Catalog cases come first, so an item implementing both a catalog and a group
            // interface is logged as a catalog. rightLevel is passed through unchanged for the
            // logger to describe.
            switch (structureItemWithSecurity)
            {
                case ICatalog catalog:
                    _source.CatalogSecurityLogger.LogRightSetting(action, catalog, role, rightLevel);
                    break;
                case IDocumentCatalog documentCatalog:
                    _source.DocumentCatalogSecurityLogger.LogRightSetting(action, documentCatalog, role, rightLevel);
                    break;
                case IViewpointCatalog viewpointCatalog:
                    _source.ViewpointCatalogSecurityLogger.LogRightSetting(action, viewpointCatalog, role, rightLevel);
                    break;
                case IGroup @group:
                    _source.GroupSecurityLogger.LogRightSetting(action, @group, role, rightLevel);
                    break;
                case IDocumentGroup documentGroup:
                    _source.DocumentGroupSecurityLogger.LogRightSetting(action, documentGroup, role, rightLevel);
                    break;
                case IViewpointGroup viewpointGroup:
                    _source.ViewpointGroupSecurityLogger.LogRightSetting(action, viewpointGroup, role, rightLevel);
                    break;
                default:
                    // Structure items of any other kind still have the new right level applied,
                    // without an event.
                    action();
                    break;
            }
        }

        /// <summary>
        /// Логгирует переопределение видимости для IStructureItemWithSecurity.
        /// </summary>
        /// <param name="action">Переопределение видимости</param>
        /// <param name="catalogNode">Узел иерархии</param>
        /// <param name="role">Роль</param>
        /// <param name="newValue">Новое значение</param>
        public void LogGroupRightOverriding(Action action, IStructureItemWithSecurity catalogNode, IRole role, bool newValue)
        {
            // Only the three group kinds are routed here. A catalog passed in reaches default, so
            // its visibility change is applied but not logged by this class.
            switch (catalogNode)
            {
                case IGroup group:
                    _source.GroupSecurityLogger.LogRightOverriding(action, group, role, newValue);
                    break;
                case IDocumentGroup documentGroup:
                    _source.DocumentGroupSecurityLogger.LogRightOverriding(action, documentGroup, role, newValue);
                    break;
                case IViewpointGroup viewpointGroup:
                    _source.ViewpointGroupSecurityLogger.LogRightOverriding(action, viewpointGroup, role, newValue);
                    break;
                default:
                    // Keeps the override effective for every item kind, logged or not.
                    action();
                    break;
            }
        }

        /// <summary>
        /// Логгирует добавление права на понятие элементу с IStructureItemWithSecurity.
        /// </summary>
        /// <param name="action">Добавление права</param>
        /// <param name="structureItem">Элемент иерархии</param>
        /// <param name="concept">Понятие</param>
        public void LogConceptRightAdded(Action action, IStructureItemWithSecurity structureItem, IConcept concept)
        {
            // Same six-way routing and order as LogStructureRightSetting, but no role is involved.
            // Only the structure item and the concept identify the entry.
            switch (structureItem)
            {
                case ICatalog catalog:
                    _source.CatalogSecurityLogger.LogConceptRightAdded(action, catalog, concept);
                    break;
                case IDocumentCatalog documentCatalog:
                    _source.DocumentCatalogSecurityLogger.LogConceptRightAdded(action, documentCatalog, concept);
                    break;
                case IViewpointCatalog viewpointCatalog:
                    _source.ViewpointCatalogSecurityLogger.LogConceptRightAdded(action, viewpointCatalog, concept);
                    break;
                case IGroup @group:
                    _source.GroupSecurityLogger.LogConceptRightAdded(action, @group, concept);
                    break;
                case IDocumentGroup documentGroup:
                    _source.DocumentGroupSecurityLogger.LogConceptRightAdded(action, documentGroup, concept);
                    break;
                case IViewpointGroup viewpointGroup:
                    _source.ViewpointGroupSecurityLogger.LogConceptRightAdded(action, viewpointGroup, concept);
                    break;
                default:
                    // An unmatched or null structure item still has the concept right added, with
                    // no event written.
                    action();
                    break;
            }
        }

        /// <summary>
        /// Логгирует удаление права на понятие элементу с IStructureItemWithSecurity.
        /// </summary>
        /// <param name="action">Удаление права</param>
        /// <param name="structureItem">Элемент иерархии</param>
        /// <param name="concept">Понятие</param>
        public void LogConceptRightRemoved(Action action, IStructureItemWithSecurity structureItem, IConcept concept)
        {
            // Mirrors LogConceptRightAdded case for case, so an added and a removed concept right
            // on the same item are handled by the same logger.
            switch (structureItem)
            {
                case ICatalog catalog:
                    _source.CatalogSecurityLogger.LogConceptRightRemoved(action, catalog, concept);
                    break;
                case IDocumentCatalog documentCatalog:
                    _source.DocumentCatalogSecurityLogger.LogConceptRightRemoved(action, documentCatalog, concept);
                    break;
                case IViewpointCatalog viewpointCatalog:
                    _source.ViewpointCatalogSecurityLogger.LogConceptRightRemoved(action, viewpointCatalog, concept);
                    break;
                case IGroup @group:
                    _source.GroupSecurityLogger.LogConceptRightRemoved(action, @group, concept);
                    break;
                case IDocumentGroup documentGroup:
                    _source.DocumentGroupSecurityLogger.LogConceptRightRemoved(action, documentGroup, concept);
                    break;
                case IViewpointGroup viewpointGroup:
                    _source.ViewpointGroupSecurityLogger.LogConceptRightRemoved(action, viewpointGroup, concept);
                    break;
                default:
                    // Removal is still carried out for unmatched kinds, only unlogged.
                    action();
                    break;
            }
        }

        /// <summary>
        /// Логгирует переопределение права на понятие элементу с IStructureItemWithSecurity.
        /// </summary>
        /// <param name="action">Переопределение права</param>
        /// <param name="structureItem">Элемент иерархии</param>
        /// <param name="concept">Понятие</param>
        /// <param name="role">Роль</param>
        /// <param name="newValue">Новое значение</param>
        public void LogConceptRightOverriding(Action action, IStructureItemWithSecurity structureItem, IConcept concept, IRole role,
            bool newValue)
        {
            // The concept, the role and the boolean newValue all reach the logger unchanged. The
            // chosen logger receives the full context of the override even though this method only
            // inspects the item's type.
            switch (structureItem)
            {
                case ICatalog catalog:
                    _source.CatalogSecurityLogger.LogConceptRightOverriding(action, catalog, concept, role, newValue);
                    break;
                case IDocumentCatalog documentCatalog:
                    _source.DocumentCatalogSecurityLogger.LogConceptRightOverriding(action, documentCatalog, concept, role, newValue);
                    break;
                case IViewpointCatalog viewpointCatalog:
                    _source.ViewpointCatalogSecurityLogger.LogConceptRightOverriding(action, viewpointCatalog, concept, role, newValue);
                    break;
                case IGroup @group:
                    _source.GroupSecurityLogger.LogConceptRightOverriding(action, group, concept, role, newValue);
                    break;
                case IDocumentGroup documentGroup:
                    _source.DocumentGroupSecurityLogger.LogConceptRightOverriding(action, documentGroup, concept, role, newValue);
                    break;
                case IViewpointGroup viewpointGroup:
                    _source.ViewpointGroupSecurityLogger.LogConceptRightOverriding(action, viewpointGroup, concept, role, newValue);
                    break;
                default:
                    // Overrides on unknown item kinds take effect without an event.
                    action();
                    break;
            }
        }

        /// <summary>
        /// Логгирует установку права на понятие элементу с IStructureItemWithSecurity.
        /// </summary>
        /// <param name="action">Установка права</param>
        /// <param name="structureItem">Элемент иерархии</param>
        /// <param name="concept">Понятие</param>
        /// <param name="role">Роль</param>
        /// <param name="rightLevel">Новый уровень права</param>
        public void LogConceptRightSetting(Action action, IStructureItemWithSecurity structureItem, IConcept concept, IRole role,
            RightLevel rightLevel)
        {
            // Same six-way routing as the other concept methods; rightLevel is forwarded as given.
            // Together with LogConceptRightOverriding, it lets one item receive both a level and
            // an override for the same concept and role through the same logger.
            switch (structureItem)
            {
                case ICatalog catalog:
                    _source.CatalogSecurityLogger.LogConceptRightSetting(action, catalog, concept, role, rightLevel);
                    break;
                case IDocumentCatalog documentCatalog:
                    _source.DocumentCatalogSecurityLogger.LogConceptRightSetting(action, documentCatalog, concept, role, rightLevel);
                    break;
                case IViewpointCatalog viewpointCatalog:
                    _source.ViewpointCatalogSecurityLogger.LogConceptRightSetting(action, viewpointCatalog, concept, role, rightLevel);
                    break;
                case IGroup @group:
                    _source.GroupSecurityLogger.LogConceptRightSetting(action, @group, concept, role, rightLevel);
                    break;
                case IDocumentGroup documentGroup:
                    _source.DocumentGroupSecurityLogger.LogConceptRightSetting(action, documentGroup, concept, role, rightLevel);
                    break;
                case IViewpointGroup viewpointGroup:
                    _source.ViewpointGroupSecurityLogger.LogConceptRightSetting(action, viewpointGroup, concept, role, rightLevel);
                    break;
                default:
                    // Unknown kinds and null still receive the new concept right level, without
                    // logging.
                    action();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Возвращает русское отображаемое имя уровня доступа.
        /// </summary>
        /// <param name="rightLevel">Уровень доступа</param>
        /// <returns></returns>
        public static string GetRightLevelDisplayName(RightLevel rightLevel)
        {
            // Each of the four defined levels maps to its own text; for example,
            // RightLevel.ReadWrite yields "чтение и запись". Any other value, such as an integer
            // cast to RightLevel that matches no member, throws ArgumentOutOfRangeException
            // carrying that value instead of returning a fallback string.
            return rightLevel switch
            {
                RightLevel.None => "нет доступа",
                RightLevel.Read => "чтение",
                RightLevel.ReadWrite => "чтение и запись",
                RightLevel.CreatingDeleting => "создание и удаление",
                _ => throw new ArgumentOutOfRangeException(nameof(rightLevel), rightLevel, null)
            };
        }
    }
}
