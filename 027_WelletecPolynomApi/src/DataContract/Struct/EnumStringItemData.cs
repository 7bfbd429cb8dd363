/*
 * One item of a string-valued enumeration, pairing a description with its value.
 */
using System.Runtime.Serialization;

namespace Welletec.Polynom.Api.DataContract.Struct
{
    public struct EnumStringItemData
    {
        public string Description;
        public string Value;
    }
}
