/*
 * Root object that MeasurementJsonReader deserializes the JSON text into.
 */
namespace Welletec.Measurements.Internals
{
   using System.Collections.Generic;

   internal class JsonMeasurement
   {
      /// <summary>
      /// Starts as an empty list, so JSON without this key yields no entities.
      /// </summary>
      public List<JsonMeasureEntity> Enities { get; set; } = new List<JsonMeasureEntity>();
   }
}
