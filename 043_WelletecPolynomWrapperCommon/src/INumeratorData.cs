using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Нумератор для владельцев нумератора</summary>
    public interface INumeratorData : IAbleToHaveIdData
    {
        #region Properties

        /// <summary>Стартовый номер</summary>
        long CounterStartNumber { get; set; }

        /// <summary>Шаблон номера</summary>
        string NumberTemplate { get; set; }

        /// <summary>Владелец нумератора</summary>
        INumeratorOwnerData NumeratorOwner { get; set; }

		#endregion	//Properties
    } //INumeratorData
}
