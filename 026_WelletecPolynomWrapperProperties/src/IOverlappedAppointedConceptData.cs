using Welletec.Polynom.Engine.Core.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <inheritdoc/>
	public partial interface IOverlappedAppointedConceptData:  ICoreObject
    {
        /// <summary>Отключен</summary>
        Boolean IsDisabled{ get;set;}
        
        /// <inheritdoc/>
        new IAppointedConceptData CustomizedAppointedConcept{ get;set;}
        
        /// <inheritdoc/>
        new IConceptAppointerData CustomizedConceptAppointing{ get;set;}
        
    }
}
