/*
 * Declares the link between two concepts with one settable end per direction; IConceptData returns
 * it from its AllSubConcepts and AllSuperConcepts Ensure and Get methods.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IConceptToConceptData'.
/// </summary>
public interface IConceptToConceptData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public IConceptData AllSubConcepts { get; set; }

    public IConceptData AllSuperConcepts { get; set; }
}
