/*
 * Builds the column list for an owners table, either from the concept property sources of the
 * given concepts and base group or, when the base group's custom table settings exist and ask to
 * be applied, from those settings' column definitions. Two MemberEventHandler instances share one
 * callback and are told apart by their SubscriptionInfo tag. Tag 1 watches the base group's
 * appointed concepts and the settings' NeedApply and column definitions, and tag 2 watches each
 * column definition's MeasureUnit. A tag 1 event sets the publishers again before the event is
 * passed on. TableColumns is recomputed on every read.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource
{
    public class OwnersTableBaseGroupColumnSource : IOwnersTableColumnSource
    {
        private readonly IConceptAppointer _baseGroup;
        private readonly IEnumerable<IConcept> _concepts;
        private readonly TableOptions _options;
        private readonly ICustomTableSettings _customTableSettings;
        private readonly MemberEventHandler _measureEventHandler;
        private readonly MemberEventHandler _qualifierEventHandler;
        private readonly IModelCollection<IPropertyQualifier> _defaultColumnsQualifiersMember;

        public OwnersTableBaseGroupColumnSource(ISubscriptionsManager subscriptionsManager, IConceptAppointer baseGroup,
            IList<IConcept> concepts, TableOptions options = TableOptions.None)
        {
            _baseGroup = baseGroup;
            _concepts = concepts;
            _options = options;
            SubscriptionsManager = subscriptionsManager;

            // Tag 1 marks structural changes in OnEventProcessing, and tag 2 marks measure unit
            // changes; both handlers call the same method.
            _qualifierEventHandler = new MemberEventHandler(
                SubscriptionsManager,
                new SubscriptionInfo(SubscriptionPriority.Normal, 1),
                OnEventProcessing);

            _measureEventHandler = new MemberEventHandler(
                SubscriptionsManager,
                new SubscriptionInfo(SubscriptionPriority.Normal, 2),
                OnEventProcessing);

            // Only base groups that carry table settings supply custom settings; otherwise this is
            // null, and IsCustomized stays false for the object's lifetime.
            _customTableSettings = (baseGroup as IStructureItemWithTableSettings)?.CustomTableSettings;

            // Without custom settings, falls back to a new empty collection created here.
            _defaultColumnsQualifiersMember = _customTableSettings?.DefaultPropertyQualifiers ?? new ModelCollection<IPropertyQualifier>(subscriptionsManager);

            Subscribe();
        }

        /// <summary>
        /// Settings that exist but have NeedApply false still give the default columns.
        /// </summary>
        protected bool IsCustomized => _customTableSettings != null && _customTableSettings.NeedApply;

        public IModelCollection<IPropertyQualifier> DefaultColumnsPropertyQualifiersMember => _defaultColumnsQualifiersMember;

        /// <summary>
        /// Computed on each access with no caching, so each read builds a new array.
        /// </summary>
        public IList<TableColumnDef> TableColumns => GetColumnQualifiers();

        public bool CanEmit { get; set; } = true;

        #region Implementation of ISubscriptionMember

        public ISubscriptionsManager SubscriptionsManager { get; }

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        public void EmitEvent(Event anEvent)
        {
            SubscriptionsManager.EmitEvent(this, anEvent);
        }

        #endregion

        private void Subscribe()
        {
            var publishers = new List<IPublisher>();

            if (_baseGroup != null)
            {
                publishers.Add(_baseGroup.EffectiveAppointedConcepts);
            }

            // Without custom settings only the base group concepts are subscribed to.
            if (_customTableSettings == null)
            {
                _qualifierEventHandler.SetPublishers(publishers);
                return;
            }

            // NeedApply and TableColumnDefinitions go to the tag 1 handler, so turning
            // customization on or off, or changing the column set, triggers resubscription.
            publishers.Add(new MemberProxy(_customTableSettings, nameof(_customTableSettings.NeedApply)));
            publishers.Add(
                new MemberProxy(_customTableSettings, nameof(_customTableSettings.TableColumnDefinitions)));

            _qualifierEventHandler.SetPublishers(publishers);

            // The same list is cleared and refilled for the measure handler with one proxy per
            // current column definition.
            publishers.Clear();

            publishers.AddRange(
                _customTableSettings.TableColumnDefinitions.Select(
                    tableColumnDefinition => new MemberProxy(tableColumnDefinition,
                        nameof(tableColumnDefinition.MeasureUnit))));

            _measureEventHandler.SetPublishers(publishers);
        }

        private IList<TableColumnDef> GetColumnQualifiers()
        {
            if (!IsCustomized)
            {
                return GetDefaultColumnQualifiers();
            }

            return GetCustomizedColumnQualifiers();
        }

        private IEnumerable<IConceptPropertySource> FilterConceptPropertySources(
            IEnumerable<IConceptPropertySource> conceptPropertySources)
        {
            // Hidden and dynamic sources are dropped from the concept lists; an element factory
            // table keeps them for its base definition sources.
            return conceptPropertySources.Where(t => !t.IsHidden && !t.IsDynamic);
        }

        private IList<TableColumnDef> GetDefaultColumnQualifiers()
        {
            var properties = new List<IConceptPropertySource>();

            if (_concepts != null)
            {
                // Columns from the explicit concepts come first, followed by those from the base
                // group.
                var fromModelProperties = _concepts.SelectMany(t => t.ConceptPropertySources);
                fromModelProperties = FilterConceptPropertySources(fromModelProperties);
                
                properties.AddRange(fromModelProperties);
            }

            if (_baseGroup is IStructureItemWithTableSettings withTableSettings)
            {
                var fromBaseDefinitionProperties = withTableSettings.GetAllDefaultConceptPropertySources();

                if (!(_baseGroup is IElementFactoryTable))
                {
                    fromBaseDefinitionProperties = FilterConceptPropertySources(fromBaseDefinitionProperties).ToList();
                }

                properties.AddRange(fromBaseDefinitionProperties);
            }
            else if (_baseGroup != null)
            {
                IList<IAppointedConcept> appointedConcepts;

                // With ShowOnlyPredefined, an appointed concept is kept only if its concept is
                // among the base group's predefined concepts.
                if (_options.HasFlag(TableOptions.ShowOnlyPredefined))
                {
                    var predefinedConcepts = _baseGroup.GetPredefinedConcepts();

                    appointedConcepts = _baseGroup.EffectiveAppointedConcepts.Where(concept => predefinedConcepts.Contains(concept.Concept)).ToList();
                }
                else
                {
                    appointedConcepts = _baseGroup.EffectiveAppointedConcepts.ToList();
                }

                var fromAppointedConceptProperties = appointedConcepts.SelectMany(t => t.Concept.ConceptPropertySources);
                fromAppointedConceptProperties = FilterConceptPropertySources(fromAppointedConceptProperties);

                properties.AddRange(fromAppointedConceptProperties);
            }

            // The unit is the source's DefaultMeasureUnit, else the basic unit of a double
            // definition's measure entity, else null. Distinct drops repeats as judged by
            // TableColumnDef equality.
            return properties.Select(t =>
                new TableColumnDef(t,
                    t.DefaultMeasureUnit ??
                    (t.GetPropDef() as IDoublePropertyDefinition)?.MeasureEntity?.BasicUnit)).Distinct().ToArray();
        }

        private IList<TableColumnDef> GetCustomizedColumnQualifiers()
        {
            // Returns null rather than an empty array when the settings are not
            // ITableSettingsBase, so TableColumns can be null.
            var withTableSettings = _customTableSettings as ITableSettingsBase;
            if (withTableSettings == null)
            {
                return null;
            }

            return
                (from tableColumnDef in withTableSettings.TableColumnDefinitions
                    select new TableColumnDef(tableColumnDef.PropertyQualifier, tableColumnDef.MeasureUnit)).ToArray();
        }

        public void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info,
            Event anEvent)
        {
            switch (info.Tag)
            {
                case 1:
                    // Subscribe runs first so the measure subscriptions match the new column set
                    // before subscribers hear of the change.
                    Subscribe();
                    EmitEvent(anEvent);
                    break;
                case 2:
                    // For a measure event, the publisher is treated as the column definition, and
                    // a TableColumnMeasureChanged naming its qualifier replaces the original
                    // event.
                    var column = (ITableColumnDefinition) publisher;

                    EmitEvent(new TableColumnMeasureChanged(column.PropertyQualifier));
                    break;
                default:
                    // Events with any other tag are passed on unchanged.
                    EmitEvent(anEvent);
                    break;
            }
        }
    }
}
