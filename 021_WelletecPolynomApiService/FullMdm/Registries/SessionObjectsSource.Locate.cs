using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// Objects by their location text ("id/…/id", as the wrappers' GetDefaultLocation writes it)
    /// and the standard concepts and property definitions of the session's registries.
    /// </summary>
    internal sealed partial class SessionObjectsSource
    {
        private const BindingFlags KnownMembers = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

        // Known property definitions the registry holds under another name.
        private static readonly Dictionary<KnownPropertyDefinitionKind, string> PropDefNames = new()
        {
            [KnownPropertyDefinitionKind.CreationDate] = "DateOfCreationPropDef",
            [KnownPropertyDefinitionKind.ModificationDate] = "DateOfLastChangePropDef",
            [KnownPropertyDefinitionKind.FileSize] = "SizePropDef",
            [KnownPropertyDefinitionKind.ExternalParameters] = "ExternalObjectsParamsPropDef",
            [KnownPropertyDefinitionKind.ExternalLocation] = "ExternalObjectsLocationPropDef",
            [KnownPropertyDefinitionKind.LoodmanNumericID] = "LoodsmanNumericIDPropDef",
        };

        /// <summary>
        /// The object the location ends at; with <see cref="LocateOptions.NoException"/> null where
        /// the location is wrong or its object is gone.
        /// </summary>
        public object? Locate(string location, LocateOptions options)
        {
            try
            {
                return new Location(location, Registry).TargetObject
                       ?? throw new LocationsException("No object is found at the location {0}.", location);
            }
            catch (Exception) when (options.HasFlag(LocateOptions.NoException))
            {
                return null;
            }
        }

        public IReadOnlyList<object> LocateObjects(IEnumerable<string> locations, LocateOptions options) =>
            locations.Select(location => Locate(location, options)).Where(o => o != null).Cast<object>().ToList();

        public object? GetKnownConcept(KnownConceptKind conceptKind) =>
            Known(conceptKind + "Concept", Registry.ConceptsPackageRegistry, _registry.TicketsModelRegistry);

        public object? GetKnownPropertyDefinition(KnownPropertyDefinitionKind definitionKind) =>
            PropDefNames.TryGetValue(definitionKind, out var name)
                ? Known(name, Registry.PropertyDefinitionsPackageRegistry)
                : Known(definitionKind + "PropDef", Registry.PropertyDefinitionsPackageRegistry) ?? Known(definitionKind.ToString(), Registry.PropertyDefinitionsPackageRegistry);

        /// <summary>
        /// The value of the first registry's property of that name.
        /// </summary>
        private static object? Known(string name, params object[] registries) =>
            registries.Select(r => r.GetType().GetProperty(name, KnownMembers)?.GetValue(r)).FirstOrDefault(v => v != null);
    }
}
