/*
 * Configures text filtering for the measurement classification tree. For both measure entities and
 * measure units, it maps the name, code and description filter options to the member names Name,
 * Code and Description. It also reports those three options as the ones available. The base
 * CoreVirtualTreeFilter receives the registry and tree and works from this mapping.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model.MeasureTreeView
{
    /// <summary>
    /// Adds filtering only for the two runtime classes listed in the constructor; no other class
    /// appears in the mapping.
    /// </summary>
    public class MeasureClassificationTreeFilter : CoreVirtualTreeFilter
    {
        /// <summary>
        /// The registry and tree go straight to the base class; the only work done here is filling
        /// the mapping below.
        /// </summary>
        public MeasureClassificationTreeFilter(IMeasurementsModelRegistry registry, MeasureClassificationTree tree)
            : base(registry, tree)
        {
            // Outer keys are runtime classes and inner keys are filter options. Each option maps
            // to the list of member names it searches. Both classes use identical lists, so a
            // member added for one type must be added to the other separately if both should match
            // it.
            SupportedTypesWithFilteringMemberNames = new Dictionary<Engine.Runtimemodel.Interfaces.IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>>
                                                     {
                                                          {MeasureEntityData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                                                                                              {
                                                                                                  {TreeFilterOptions.FilterByName, new List<string>
                                                                                                                                 {
                                                                                                                                     "Name"
                                                                                                                                 }},
                                                                                                  {TreeFilterOptions.FilterByCode, new List<string>
                                                                                                                                 {
                                                                                                                                     "Code"
                                                                                                                                 }},
                                                                                                  {TreeFilterOptions.FilterByDescription, new List<string>
                                                                                                                                          {
                                                                                                                                              "Description"
                                                                                                                                          }},
                                                                                              }},

                                                          {MeasureUnitData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>   // ед.измерения
                                                                                              {
                                                                                                  {TreeFilterOptions.FilterByName, new List<string>
                                                                                                                                 {
                                                                                                                                     "Name"
                                                                                                                                 }},
                                                                                                  {TreeFilterOptions.FilterByCode, new List<string>
                                                                                                                                 {
                                                                                                                                     "Code"
                                                                                                                                 }},
                                                                                                  {TreeFilterOptions.FilterByDescription, new List<string>
                                                                                                                                          {
                                                                                                                                              "Description"
                                                                                                                                          }},
                                                                                              }},

                                                      };
        }

        /// <summary>
        /// Getter-only, so the dictionary instance can be set only in the constructor, although its
        /// contents can still be changed.
        /// </summary>
        public override Dictionary<Engine.Runtimemodel.Interfaces.IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

        /// <summary>
        /// Returns a new list on each call, with the options in the order name, description, code,
        /// matching the three keys used in the mapping.
        /// </summary>
        public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
        {
            return new List<TreeFilterOptions> {
                                                   TreeFilterOptions.FilterByName,
                                                   TreeFilterOptions.FilterByDescription,
                                                   TreeFilterOptions.FilterByCode
                                               };
        }
    }


}
