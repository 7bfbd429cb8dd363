namespace Welletec.Measurements.Internals
{
   using System.Collections.Generic;

   internal class JsonMeasureEntity
   {
      public string Code { get; set; }
      public string Name { get; set; }
      public string Description { get; set; }
      public List<JsonMeasureUnit> Units { get; set; } = new List<JsonMeasureUnit>();
   }
}
