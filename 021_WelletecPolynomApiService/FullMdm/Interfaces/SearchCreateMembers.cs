using System.Linq;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The search's forms of the calls the wrappers take under other names: a concept gives the
    /// sources of a definition (search conditions are made on one of them).
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IConcept apiObject)
        {
            /// <summary>
            /// The concept's first source of the definition (its own before those it inherits); null when it has none.
            /// </summary>
            public IConceptPropertySource GetConceptPropertySource(IPropertyDefinition propertyDefinition) =>
                apiObject.ToApiObject<IConceptPropertySource>(apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept>()!
                    .GetConceptPropertySources(propertyDefinition.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition>()).FirstOrDefault());
        }
    }
}
