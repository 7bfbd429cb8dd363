/*
 * Describes one product and its feature list; FeaturesCount is a separate field, and Features
 * stays null until assigned.
 */
using System.Collections.Generic;

namespace Welletec.Guardant
{
    public class Product
    {
        public Product()
        { }

        public long Number { get; set; }

        public long Modification { get; set; }

        public long Flags { get; set; }

        public long FeaturesCount { get; set; }

        public string Name { get; set; }

        public List<Feature> Features { get; set; }
    }
}
