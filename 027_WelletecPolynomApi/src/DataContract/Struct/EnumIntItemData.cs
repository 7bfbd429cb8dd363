/*
 * One item of an integer-valued enumeration, pairing its description and value.
 */
using System.Runtime.Serialization;

namespace Welletec.Polynom.Api.DataContract.Struct
{
    public struct EnumIntItemData
    {
        public string Description;
        public int Value;
    }
}
