/*
 * Declares a concept manager with two read-only collections, root concepts and full-text contract
 * property sources; IConceptData and IContractPropertySourceData both hold a settable
 * ConceptManager typed as this interface.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IConceptManagerData'.
/// </summary>
public interface IConceptManagerData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public ICoreObjectWrapperCollection<IContractPropertySourceData> FullTextSources { get; }

    public ICoreObjectWrapperCollection<IConceptData> RootConcepts { get; }
}
