/*
 * Builds nature and unit attribute collections from an XML options element. Both start empty and
 * are replaced only by a matching nature or unit child, so neither property is ever null.
 */
namespace Welletec.Measurements
{
   using System.Xml.Linq;

   internal class Options
   {
      #region Constructors (1) 

      internal Options(XElement xe = null)
      {
         NatureAttributes = new AttributeCollection();

         UnitAttributes = new AttributeCollection();

         // A null or differently named element leaves both collections empty instead of failing.
         if (xe == null || xe.Name.ToString() != "options")
            return;

         var elem = xe.Element("nature");
         if (elem != null)
            NatureAttributes = new AttributeCollection(elem.Elements("attribute"));

         elem = xe.Element("unit");
         if (elem != null)
            UnitAttributes = new AttributeCollection(elem.Elements("attribute"));
      }

      #endregion Constructors 

      #region Properties (2) 

      public AttributeCollection NatureAttributes { get; }

      public AttributeCollection UnitAttributes { get; }

      #endregion Properties 
   }
}
