/*
 * Holds a templated rectangle's fill script and attributes. Both are created non-null, so callers
 * can add to them directly.
 */
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    internal class RectangleTemplateData
    {
        public RectangleTemplateData()
        {
            FillScriptFunction = new ScriptFunction();
            Attributes = [];
        }

        public ScriptFunction FillScriptFunction { get; set; }
        public List<Attribute> Attributes { get; set; }
    }
}
