using System.ComponentModel;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Имеет описание</summary>
    public interface IAbleToHaveDescriptionData : ICoreObject
    {
        #region Properties

        /// <summary>Описание</summary>
        string Description { get; set; }

		#endregion	//Properties
    } //IAbleToHaveDescriptionData
}
