/*
 * Per-user table settings tied to a structure item and a user, built on TableSettings. When a
 * column is added, the override tries to place it where it sits in a reference order: the
 * structure item's own table settings column order, or the structure item's default concept
 * property sources when those settings are missing or empty. The new column is repositioned only
 * if its qualifier appears in that reference order and the user's existing columns already follow
 * it; otherwise it stays where the base placed it. Removal is guarded so the settings always keep
 * at least one column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
    public class UserTableSettings : TableSettings, IUserTableSettings
    {
        private readonly IPropertiesModelRegistry _registry;

        public UserTableSettings(IUserTableSettingsData data, IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager) :
            base(data, registry, subscriptionsManager) =>
            _registry = registry;

        /// <summary>
        /// Narrows the base Data to the user-specific data interface.
        /// </summary>
        public new IUserTableSettingsData Data => (IUserTableSettingsData)base.Data;

        public IStructureItemWithTableSettings StructureItem
        {
            get => (IStructureItemWithTableSettings)_registry.ModelObjectsFactory.Create(Data.StructureItem);
            set => Data.StructureItem = value != null ? value.Data : null;
        }

        public IUser User
        {
            get => _registry.SecurityModelRegistry.ModelObjectsFactory.CreateUser(Data.User);
            set => Data.User = value != null ? value.Data : null;
        }

        public override ITableColumnDefinition AddTableColumnDefinition(IPropertyQualifier propertyQualifier)
        {
            // A qualifier that already has a column returns that column unchanged, so duplicates
            // are never added.
            var column =
                TableColumnDefinitionData.FirstOrDefault(
                    definition => Equals(definition.PropertyQualifier, propertyQualifier));
            if (column != null)
            {
                return column;
            }

            // Stays -1, meaning no repositioning, unless every check below succeeds.
            var indexToMove = -1;

            // Any exception while working out the reference order, including one from a missing
            // StructureItem, is swallowed, and the column is then added without repositioning.
            try
            {
                var settings = StructureItem.TableSettings;
                // The structure item's own column order is preferred; its default concept property
                // sources are the fallback when its settings are null or have no columns.
                var propertyQualifiersListFirstTableColumnDefinitions = settings == null || settings.TableColumnDefinitions.Count == 0
                    ? StructureItem.GetAllDefaultConceptPropertySources()
                    : settings.TableColumnDefinitions.Select(definition => definition.PropertyQualifier);

                var defaultPropertyQulifierList = propertyQualifiersListFirstTableColumnDefinitions.ToList();
                if (defaultPropertyQulifierList.Contains(propertyQualifier))
                {
                    var currentOrderedPropertyQualifiersList = TableColumnDefinitionData.Select(definition => definition.PropertyQualifier).ToList();
                    // The reference order restricted to qualifiers the user already has; it is
                    // compared against the user's current order next.
                    var currentOrderedByDefaultPropertyQualifiersList = defaultPropertyQulifierList.Where(qualifier => currentOrderedPropertyQualifiersList.Contains(qualifier)).ToList();

                    // Repositioning only happens when the user's current order is consistent with
                    // the reference order, so a manually rearranged table is left alone.
                    if (CollectionsAreOrderedEqually(currentOrderedPropertyQualifiersList, currentOrderedByDefaultPropertyQualifiersList))
                    {
                        indexToMove = GetIndexForNewAddedTableColumnDefnition(propertyQualifier,
                                                                              defaultPropertyQulifierList,
                                                                              currentOrderedPropertyQualifiersList);
                    }
                }
            }
            catch (Exception)
            {
            }

            // The base add runs even when the ordering logic failed.
            var result = base.AddTableColumnDefinition(propertyQualifier);
            if (indexToMove >= 0)
            {
                var index = Data.TableColumnDefinitionData.IndexOf(result.Data);
                // Moves the new definition from wherever the base placed it to the computed index,
                // shifting later columns down by one.
                Data.TableColumnDefinitionData.Move(index, indexToMove);
            }
            return result;
        }

        /// <summary>
        /// Returns the index among current columns before which the new qualifier belongs, judged
        /// by the full order. Example: full [A,B,C,D], current [A,D], adding C (index 2): at A,
        /// 0&lt;2&lt;3 so it returns D's index 1, giving [A,C,D]. With current [A,B] and adding C
        /// it reaches the last item and returns 2. An empty current list returns -1, so nothing
        /// moves.
        /// </summary>
        private static int GetIndexForNewAddedTableColumnDefnition(IPropertyQualifier propertyQualifier,
                                                     List<IPropertyQualifier> fullOrderedPropertyQualifiersList,
                                                     List<IPropertyQualifier> currentOrderedPropertyQualifiersList)
        {
            var indexForAdd = fullOrderedPropertyQualifiersList.IndexOf(propertyQualifier);
            var count = 0;
            foreach (var qualifier in currentOrderedPropertyQualifiersList)
            {
                var currIndex = fullOrderedPropertyQualifiersList.IndexOf(qualifier);
                // With one current column the answer is 0 if that column comes later in the full
                // order, otherwise 1.
                if (currentOrderedPropertyQualifiersList.Count == 1)
                {
                    return currIndex > indexForAdd ? 0 : 1;
                }

                // The first current column that comes later in the full order marks the insertion
                // point.
                if (currIndex > indexForAdd)
                {
                    return count;
                }

                var nextCount = count + 1;
                var nextQualifier = currentOrderedPropertyQualifiersList.Count != nextCount ? currentOrderedPropertyQualifiersList[nextCount] : null;
                if (nextQualifier == null)
                {
                    return currentOrderedPropertyQualifiersList.Count;
                }

                var nextIndex = fullOrderedPropertyQualifiersList.IndexOf(nextQualifier);
                if (currIndex < indexForAdd && indexForAdd < nextIndex)
                {
                    return currentOrderedPropertyQualifiersList.IndexOf(nextQualifier);
                }
                           
                count++;
            }

            return -1;
        }

        /// <summary>
        /// Compares items pairwise by reference for as many items as the second list has. Example:
        /// current [A,D] against [A,D] is true, while [D,A] against [A,D] is false, and [A,X,D]
        /// against [A,D] is false because X is compared with D.
        /// </summary>
        private static bool CollectionsAreOrderedEqually(List<IPropertyQualifier> currentOrderedPropertyQualifiersList, List<IPropertyQualifier> currentOrderedByDefaultPropertyQualifiersList)
        {
            var res = true;
            var i = 0;
            foreach (var current in currentOrderedPropertyQualifiersList)
            {
                if (i == currentOrderedByDefaultPropertyQualifiersList.Count)
                {
                    break;
                }

                if (current != currentOrderedByDefaultPropertyQualifiersList[i])
                {
                    res = false;
                    break;
                }
                i++;
            }

            return res;
        }


        public override bool CanRemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition) =>
            base.CanRemoveTableColumnDefinition(tableColumnDefinition) && TableColumnDefinitions.Count() > 1;

        public override void RemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition)
        {
            // This check runs before the base checks, so a single remaining column throws here
            // whichever column is passed; empty settings reach the base and raise its
            // empty-settings exception.
            if (TableColumnDefinitions.Count() == 1)
            {
                throw new CannotDeleteLastTableColumnDefinitionsFromUserSettingsException(
                    StringResources.OwnerCannotDeleteLastTableColumnDefinitionsFromUserSettingsException);
            }

            base.RemoveTableColumnDefinition(tableColumnDefinition);
        }

        public void Delete()
        {
            // Removes only this settings' data; the wrapper does not delete its column definitions
            // itself.
            Data.PrivateDelete();
        }

        /// <summary>
        /// Forwards the two user-specific data members as property change notifications after the
        /// base has handled its own members.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case "StructureItem":
                    OnPropertyChanged("StructureItem");
                    break;
                case "User":
                    OnPropertyChanged("User");
                    break;
            }
        }
    }
}
