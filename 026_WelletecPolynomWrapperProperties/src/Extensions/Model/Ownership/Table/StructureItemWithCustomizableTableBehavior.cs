/*
 * Supplies the derive, reverse-derive and subscribe logic for a structure item's table settings
 * and for per-user overrides of them. The current user comes from the security manager, and every
 * user-related operation does nothing or returns null when there is no current user. Turning a
 * user override on creates that user's settings and fills them, either by copying the item's
 * columns or from its appointed concepts. Turning it off deletes them. Catalog-specific members
 * always reject user overrides.
 */
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Exceptions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
    public class StructureItemWithCustomizableTableBehavior : IStructureItemWithCustomizableTableBehavior
    {
        private readonly IStructureItemWithTableSettings _item;
        private readonly IPropertiesModelRegistry _registry;

        public StructureItemWithCustomizableTableBehavior(IStructureItemWithTableSettings item, IPropertiesModelRegistry registry)
        {
            _item = item;
            _registry = registry;
        }


        public IHierarchicalTableSettings DeriveHierarchicalTableSettings()
        {
            return _registry.OwnershipPackageRegistry.CreateHierarchicalTableSettings(_item);
        }
        public ICustomTableSettings DeriveCustomTableSettings()
        {
            return _registry.OwnershipPackageRegistry.CreateCustomTableSettings(_item);
        }

        public bool DeriveTableSettingsAreOverriddenForCurrentUser()
        {
            // A user override exists exactly when settings for the current user are found.
            return _item.TableSettingsForCurrentUser != null;
        }

        public void ReverseDeriveTableSettingsAreOverriddenForCurrentUser(bool newValue)
        {
            // An unchanged value does nothing, so existing user settings are never refilled.
            if (_item.TableSettingsAreOverriddenForCurrentUser == newValue)
                return;

            IUser currentUser = _registry.SecurityModelRegistry.SecurityManager.CurrentUser;
            if (currentUser == null)
                return;
            if (newValue)
            {
                IUserTableSettings tableSettings = _item.EnsureRoleUser(currentUser);
                // Shared columns are copied when there are any; otherwise the user settings start
                // from the appointed concepts' visible, non-dynamic property sources.
                if (_item.TableSettings.TableColumnDefinitions.Any())
                {
                    CopyTableColumnDefinitions(_item.TableSettings, tableSettings);
                }
                else
                {
                    FillColumnDefinitionsFromAppointedConcepts(tableSettings);
                }
            }
            else
            {
                // Turning the override off deletes the current user's settings object.
                _item.GetRoleUser(currentUser).Delete();
            }
        }

        public List<IConceptPropertySource> GetAllDefaultConceptPropertySources()
        {
            var result = new List<IConceptPropertySource>();
            // Sources are gathered in concept order without removing duplicates, so a source
            // shared by two concepts appears twice.
            if (_item is IConceptAppointer conceptAppointer)
            {
                foreach (var appointedConcept in conceptAppointer.AllAppointedConcepts)
                {
                    foreach (var conceptPropertySource in appointedConcept.Concept.ConceptPropertySources)
                    {
                        result.Add(conceptPropertySource);
                    }
                }
            }
            return result;
        }

        public IPublisher SubscribeTableSettingsAreOverriddenForCurrentUser()
        {
            // Watches the derived user settings, so this flag is re-derived whenever they appear
            // or disappear.
            return new MemberProxy(_item, nameof(_item.TableSettingsForCurrentUser), SubscriptionMode.Hard);
        }

        public IUserTableSettings DeriveTableSettingsForCurrentUser()
        {
            IUser currentUser = _registry.SecurityModelRegistry.SecurityManager.CurrentUser;
            if (currentUser == null)
                return null;
            return _item.GetRoleUser(currentUser);
        }

        public IPublisher SubscribeTableSettingsForCurrentUser()
        {
            // The item's whole user-settings data collection is the publisher, so a change for any
            // user re-derives the current user's settings.
            return _item.UserTableSettingsData;
        }


        public void CopyTableColumnDefinitions(ITableSettingsBase oldSettings, ITableSettingsBase newTableSettings)
        {
            // Columns are added in source order, and each one keeps its measure unit after being
            // added by qualifier.
            foreach (ITableColumnDefinition tableColumnDefinition in oldSettings.TableColumnDefinitions)
            {
                ITableColumnDefinition newTableColumnDefinition =
                    newTableSettings.AddTableColumnDefinition(tableColumnDefinition.PropertyQualifier);
                newTableColumnDefinition.InnerMeasureUnit = tableColumnDefinition.InnerMeasureUnit;
            }
        }

        public bool CatalogTableSettingsAreOverridedForCurrentUser
        {
            // Reading always gives false, while the setter and CatalogEnsureRoleUser always throw
            // the same exception.
            get => false;
            set => throw new CannotOverrideTableSettingsByUserSettingsForCatalogException(
                StringResources.StandartReferenceCannotOverrideTableSettingsException);
        }

        public IUserTableSettings CatalogEnsureRoleUser(IUser user)
        {
            throw new CannotOverrideTableSettingsByUserSettingsForCatalogException(
                StringResources.StandartReferenceCannotOverrideTableSettingsException);
        }

        #region PRIVATE

        private void FillColumnDefinitionsFromAppointedConcepts(IUserTableSettings newTableSettings)
        {
            // Hidden and dynamic sources are skipped, so only the remaining sources become
            // columns, in the order they were gathered.
            foreach (var conceptPropertySource in _item.GetAllDefaultConceptPropertySources().Where(conceptPropertySource =>
                         !conceptPropertySource.IsHidden && !conceptPropertySource.IsDynamic))
            {
                newTableSettings.AddTableColumnDefinition(conceptPropertySource);
            }
        }

        #endregion PRIVATE
    }
}
