using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Имеет наименование</summary>
    public interface IAbleToHaveNameData : ICoreObject
    {
        #region Properties

        /// <summary>Наименование</summary>
        string Name { get; set; }

		#endregion	//Properties
    } //IAbleToHaveNameData
}
