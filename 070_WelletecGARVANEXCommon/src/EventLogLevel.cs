/*
 * Pairs a source name with a level string; both start empty and the constructor replaces them.
 */
namespace Welletec.GARVANEX.Common
{
public class EventLogLevel
    {
        public string Source { get; set; } = "";
        public string Level { get; set; } = "";
        public EventLogLevel(string source, string level) 
        { 
            Source = source; 
            Level = level; 
        }

    }
}
