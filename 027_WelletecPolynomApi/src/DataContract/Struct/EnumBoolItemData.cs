/*
 * One item of a boolean-valued enumeration: a described true/false value.
 */
using System;
using System.Runtime.Serialization;

namespace Welletec.Polynom.Api.DataContract.Struct
{
	public struct EnumBoolItemData
	{
		public String Description;
		public bool Value;
	}
}
