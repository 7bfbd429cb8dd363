namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

/// <summary>
/// Contract property whose source is a concept's property (see <see cref="ConceptualProperty"/>).
/// </summary>
public interface IConceptualProperty : IContractProperty
{
}
