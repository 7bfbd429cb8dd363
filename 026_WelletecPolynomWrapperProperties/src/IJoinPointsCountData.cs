/*
 * Declares a join-point count for a link definition end, holding minimum and maximum values and an
 * IsRange flag.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IJoinPointsCountData : ICoreObject
    {
        bool IsRange {get; set;}

        int MaxValue {get; set;}

        int MinValue {get; set;}

        ILinkDefinitionEndData LinkDefinitionEnd {get; set;}
    }
}
