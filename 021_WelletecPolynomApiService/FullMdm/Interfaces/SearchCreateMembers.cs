using System.Linq;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The search's forms of the calls the wrappers take under other names: a concept gives the
    /// sources of a definition (search conditions are made on one of them); the search registry stores a
    /// user's condition.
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

        extension(IUserOptions apiObject)
        {
            /// <summary>
            /// The user's stored condition of the name, condition and owner scope (null: the default scope).
            /// </summary>
            public IStoredCondition CreateStoredCondition(string name, IComplexCondition complexCondition, IPropertyOwnerScope ownerScope) =>
                apiObject.ToApiObject<IStoredCondition>(apiObject.GetRegistry().SearchPackageRegistry.CreateStoredCondition(
                    apiObject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IUserOptions>()!, name,
                    complexCondition.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IComplexCondition>()!,
                    ownerScope.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IOwnerScope>()));
        }
    }
}
