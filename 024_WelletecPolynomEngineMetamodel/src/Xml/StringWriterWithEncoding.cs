/*
 * A StringWriter whose Encoding reports the encoding given at construction instead of UTF-16.
 */
using System.IO;
using System.Text;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
	public sealed class StringWriterWithEncoding : StringWriter
	{
		public override Encoding Encoding { get; }

		public StringWriterWithEncoding(Encoding encoding)
		{
			Encoding = encoding;
		}
	}
}
