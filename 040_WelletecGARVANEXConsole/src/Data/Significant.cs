/*
 * A message with an information level and a timestamp; InfoTime is stamped with local time when
 * the object is created.
 */
using Welletec.GARVANEX.Common;
using System;

namespace Welletec.GARVANEX.Console.Data
{
    public class Significant
    {
        public InfoLevel InfoLevel { get; set; }
        public string Message { get; set; } = "";
        public DateTime InfoTime { get; set; } = DateTime.Now;

        public Significant(InfoLevel level, string message)
        {
            InfoLevel = level;
            Message = message;
        }
    }
}
