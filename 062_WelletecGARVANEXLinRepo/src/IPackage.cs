/*
 * Describes a package by name, file name, version and architecture, plus WithParameters.
 */
namespace Welletec.GARVANEX.LinRepo;

public interface IPackage
{
    string Name { get; }
    string Filename { get; }
    string Version { get; }
    string Architecture { get; }
    
    IPackage WithParameters(string Parameters);
}
