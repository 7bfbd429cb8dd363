using Polynom.Values;
using Welletec.Polynom.Common;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>
    /// Делегат получения элементов перечисления
    /// </summary>
    public delegate List<EnumItem> GetEnumItems();
}
