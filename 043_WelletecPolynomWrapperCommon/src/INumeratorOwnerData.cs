using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Владелец нумератора</summary>
    public interface INumeratorOwnerData : ICoreObject
    {
        #region Properties

        /// <summary>Нумератор</summary>
        INumeratorData Numerator { get; set; }

		#endregion	//Properties
    } //INumeratorOwnerData
}
