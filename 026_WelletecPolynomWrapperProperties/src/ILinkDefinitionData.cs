/*
 * Declares a cataloged link definition with a compatibility direction, a filtering flag, and
 * read-only collections of comparing conditions and definition ends.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface ILinkDefinitionData : ICatalogedDefinitionData, IDefinitionData, IConceptAppointerData, IAbleToHaveIdData
    {
        CompatibilityDirection CompatibilityDirection {get; set;}

        bool UseForFiltering {get; set;}

        ICoreObjectWrapperCollection<IComparingConditionDefinitionData> ComparingConditionDefinitions {get;}

        /// <summary>
        /// Each end refers back through ILinkDefinitionEndData.LinkDefinition.
        /// </summary>
        ICoreObjectWrapperCollection<ILinkDefinitionEndData> LinkDefinitionEnds {get;}
    }
}
