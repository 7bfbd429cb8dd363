using System;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.FullMdm.Interfaces
{
    /// <summary>
    /// Makes the in-process API objects of a session over its wrapper objects.
    /// </summary>
    public interface IFullMdmFactory : IDisposable
    {
        Func<bool> GetCheckLinkScopesFunc { get; set; }

        Func<ICheckProtectionCallback> CheckProtectionCallbackFunc { get; set; }

        /// <summary>
        /// The API object for a wrapper object, of the most derived API interface whose name the
        /// wrapper carries; the same wrapper gives the same API object while it is cached.
        /// </summary>
        IApiObject Create(object wrapper);

        ISessionObjects CreateSessionObjects(ApiObjectIdentifier identifier);

        ISession CreateSession(ApiObjectIdentifier identifier, Guid sessionId);

        IProperty CreateProperty(object wrapperProperty);

        ITableRow CreateTableRow(object wrapperTableRow);

        ITableCellValue CreateTableCellValue(object wrapperTableCellValue);

        /// <summary>
        /// A property value as the API objects take it: the wrapper's value proxy with the hash and
        /// signature the client sent.
        /// </summary>
        IPropertyValueData CreatePropertyValueData(PropertyValueProxy proxy, bool hasValue, int hash, Guid signature);
    }
}
