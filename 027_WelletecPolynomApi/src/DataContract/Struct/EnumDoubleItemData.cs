/*
 * One item of a double-valued enumeration, pairing its description and number.
 */
using System.Runtime.Serialization;

namespace Welletec.Polynom.Api.DataContract.Struct
{
    public struct EnumDoubleItemData
    {
        public string Description;
        public double Value;
    }
}
