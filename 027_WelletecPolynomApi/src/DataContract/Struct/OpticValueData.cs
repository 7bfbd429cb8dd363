/*
 * Optic property value: six doubles for ambient, diffuse, emission, shininess, specularity and
 * transparency.
 */
using System.Runtime.Serialization;

namespace Welletec.Polynom.Api.DataContract.Struct
{
	public struct OpticValueData
	{
		public double Ambient;
		public double Diffuse;
		public double Emission;
		public double Shininess;
		public double Specularity;
		public double Transparency;
	}
}
