/*
 * An IProperty backed by a direct property value rather than a contract one.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

public interface IDirectProperty : IProperty
{
    IDirectPropValue DirectPropValue { get; }
}
