using System.Net.Http;
using System.Security;


namespace Welletec.GARVANEX.Common
{
}
