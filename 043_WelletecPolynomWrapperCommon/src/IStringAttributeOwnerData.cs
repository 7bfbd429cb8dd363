using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Владелец строкового атрибута</summary>
    public interface IStringAttributeOwnerData : ICoreObject
    {
        #region Properties

        /// <summary>Строковый атрибут</summary>
        ICoreObjectWrapperCollection<IStringAttributeData> StringAttributes { get; }

		#endregion	//Properties
    } //IStringAttributeOwnerData
}
