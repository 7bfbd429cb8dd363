/*
 * Optical material value made of six doubles: ambient, diffuse, emission, shininess, specularity
 * and transparency.
 */
namespace Welletec.Polynom.Common.Values.Optic
{
    public interface IOpticValue : IAbstractValue
    {
        double Ambient { get; }

        double Diffuse { get; }

        double Emission { get; }

        double Shininess { get; }

        double Specularity { get; }

        double Transparency { get; }

    }
}
