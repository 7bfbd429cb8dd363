using System;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Имеет идентификатор</summary>
    public interface IAbleToHaveIdData : ICoreObject
    {
        #region Properties

        /// <summary>Идентификатор</summary>
        Guid Id { get; set; }

		#endregion	//Properties
    } //IAbleToHaveIdData
}
