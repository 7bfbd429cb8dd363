/*
 * Holds per-column packing overrides: a name, an optional value type, and long and Unicode flags
 * where null leaves the choice to the packer.
 */
using System;

namespace Welletec.Plm.DataPacket
{
    public class ColumnPackOptions
    {
        public ColumnPackOptions(string name, bool? isLong = null, bool? isUnicode = null)
        {
            Name = name;
            IsLong = isLong;
            IsUnicode = isUnicode;
        }

        public string Name { get; }
        public Type ValueType { get; set; }
        public bool? IsLong { get; set; }
        public bool? IsUnicode { get; set; }


    }
}
