/*
 * Mutable property bag for one measurement unit, with public setters so a JSON serializer can fill
 * it by property name.
 */
namespace Welletec.Measurements.Internals
{
   internal class JsonMeasureUnit
   {
      public string Code { get; set; }
      public string Name { get; set; }
      public string Description { get; set; }
      public bool IsBasic { get; set; }
      public string Designation { get; set; }
      /// <summary>
      /// The factor and offset are kept as raw text; this class does no numeric parsing.
      /// </summary>
      public string FromBasicFactor { get; set; }
      public string FromBasicOffset { get; set; }
      public string CodeOkei { get; set; }
      public string InternationalDesignationOkei { get; set; }
      public string InternationalLiteralDesignation { get; set; }
      public string LiteralDesignation { get; set; }
   }
}
