/*
 * Init only sets a private flag on its first call; every later call returns at once.
 */
namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal static class PostgreSqlSettings
    {
        private static bool Inited { get; set; }

        public static void Init()
        {
            if (Inited)
            {
                return;
            }
            Inited = true;
        }        
    }
}
