/*
 * One enumeration item holding only a string value, without a description.
 */
using System.Runtime.Serialization;

namespace Welletec.Polynom.Api.DataContract.Struct
{
    public struct EnumItemData
    {
        public string Value;
    }
}
