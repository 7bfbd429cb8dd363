using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Имеет код иконки</summary>
    public interface IAbleToHaveIconData : ICoreObject
    {
        #region Properties

        /// <summary>Код иконки</summary>
        int IconCode { get; set; }

		#endregion	//Properties
    } //IAbleToHaveIconData
}
