/*
 * Three component kinds, whose underlying values are 0, 1 and 2 in order.
 */
namespace Welletec.Common.Web.Server.Repositories.DataModels;

public enum ProductComponentType
{
	WebServer,
	Database,
	AppServer
}
