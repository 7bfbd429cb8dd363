/*
 * Declares the association between a link definition end and a scope with its own options; despite
 * plural names, both references are single.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface ILinkDefinitionEndScopeData : ICoreObject
    {
        LinkDefinitionEndScopeOptions Options {get; set;}

        ILinkDefinitionEndData LinkDefinitionEnds {get; set;}

        IScopeData Scopes {get; set;}

    }
}
