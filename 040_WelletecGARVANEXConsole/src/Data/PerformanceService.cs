// Performance service that Starter registers; the performance pages read their data through the database engine, so no caller uses a member of it.
namespace Welletec.GARVANEX.Console.Data
{
    public class PerformanceService
    {
    }
}
