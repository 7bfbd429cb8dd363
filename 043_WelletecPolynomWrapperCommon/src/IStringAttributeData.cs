using System;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Строковый атрибут</summary>
    public interface IStringAttributeData : ICoreObject
    {
        #region Properties

        /// <summary>Наименование</summary>
        string AttributeName { get; set; }

        /// <summary>GUID хеша значения</summary>
        Guid BigHash { get; set; }

        /// <summary>Хеш</summary>
        int Hash { get; set; }

        /// <summary>Значение</summary>
        string Value { get; set; }

        /// <summary>Владелец строкового атрибута</summary>
        IStringAttributeOwnerData StringAttributeOwner { get; set; }

		#endregion	//Properties
    } //IStringAttributeData
}
