/*
 * Graphic element of the V7 model that adds a single string value.
 */
using Welletec.Reports.DataModels;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Reports.DataModelsV7
{
    internal class Annotation : GraphicElement
    {
        public string Value { get; set; }
    }
}
