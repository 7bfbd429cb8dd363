/*
 * A plain holder for a file's name and full path in the health-check tree; neither value is
 * validated.
 */
namespace Welletec.Plm.FileArchiveService.HealthCheck.Logic
{
    public class HealthCheckFile
    {
        public string Name { get; }
        public string Path { get; }

        public HealthCheckFile(string name, string path)
        {
            Name = name;
            Path = path;
        }
    }
}
