using System.Globalization;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Service.Internal.EventLog;

namespace Welletec.Polynom.Wrapper.FullMdm.Interfaces
{
    /// <summary>
    /// The in-process API of one session: its static API objects, the event loggers and the
    /// culture the session's texts are made in.
    /// </summary>
    public interface IFullMdmRegistry
    {
        CultureInfo CurrentCultureInfo { get; set; }

        EventLoggersSource EventLoggersSource { get; }

        ISessionObjects SessionObjects { get; }

        ISecurityManager SecurityManager { get; }

        IFullTextIndex FullTextIndex { get; }
    }
}
