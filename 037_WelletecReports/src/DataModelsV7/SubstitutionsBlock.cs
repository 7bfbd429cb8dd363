/*
 * Graphic element with an end point, a table name, fill scripts kept as source strings and an
 * ordered list of substitution classes. The constructor sets every string to empty and creates the
 * end point and the list; Classes has no setter, so callers fill that one list in place instead of
 * replacing it.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Welletec.Reports.DataModels;

namespace Welletec.Reports.DataModelsV7
{
    internal class SubstitutionsBlock : GraphicElement
    {
        public SubstitutionsBlock()
        {
            BeforeFillScript = string.Empty;
            AfterFillScript = string.Empty;
            TableName = string.Empty;
            EndPoint = new Point();
            Classes = new List<SubstitutionsClass>();
        }

        /// <summary>
        /// Конечная точка графического элемента
        /// </summary>
        public Point EndPoint { get; set; } = default!;
        public string BeforeFillScript{ get; set; } = default!;
        public string AfterFillScript { get; set; } = default!;
        public string TableName { get; set; } = default!;

        /// <summary>
        /// Классы
        /// </summary>
        public List<SubstitutionsClass> Classes { get; }
    }

}
