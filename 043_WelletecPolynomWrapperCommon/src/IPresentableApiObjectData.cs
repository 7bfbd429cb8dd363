using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Презентабельный объект API</summary>
    public interface IPresentableApiObjectData : ICoreObject
    {
        #region Properties

        /// <summary>Код иконки</summary>
        int IconCode { get; set; }

        /// <summary>Наименование</summary>
        string Name { get; set; }

		#endregion	//Properties
    } //IPresentableApiObjectData
}
