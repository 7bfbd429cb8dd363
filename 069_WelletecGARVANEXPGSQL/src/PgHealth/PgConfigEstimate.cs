/*
 * Carries the result of a configuration assessment: a numeric StatusCode that GetStatusText maps
 * to a display string, the analysis messages and a string-keyed map of recommendations. Codes
 * other than 0, 1 and 2 give the unknown text.
 */
using Welletec.GARVANEX.Common;
using System.Reflection.PortableExecutable;

namespace Welletec.GARVANEX.PGSQL.PgHealth
{
    public class PgConfigEstimate
    {
        /// <summary>
        /// 0-OK, 1-не может, 2-требуется устранить
        /// </summary>
        public int StatusCode { get; set; } = 0;

        public string GetStatusText()
        {
            return StatusCode switch
            {
                0 => "✅ Конфигурация оптимальна",
                1 => "⚠️ Можно улучшить",
                2 => "❌ Требуется оптимизация",
                _ => "Неизвестно",
            };
        }

        /// <summary>
        /// сообщения о проведенном анализе
        /// </summary>
        public List<string> Messages { get; set; } = new List<string>();
        public Dictionary<string, object> Recommendations { get; set; } = new Dictionary<string, object>();
    }
}
