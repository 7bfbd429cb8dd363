/*
 * Writes an exception as an Exception element with its type name, message and stack trace. Each
 * InnerException becomes a nested child Exception element, so the whole chain forms a tree.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace Welletec.Plm.Common.Log
{
	public class ExceptionPacket : ILogPacket
	{
		public Exception Exception { get; set; }

		#region Implementation of ILogPacket

		public void Serialize(XmlWriter writer)
		{
			SerializeException(Exception, writer);
		}

		private static void SerializeException(Exception exception, XmlWriter writer)
		{
			writer.WriteStartElement("Exception");
			writer.WriteAttributeString("type", GetTypeName(exception.GetType()));
			writer.WriteAttributeString("message", GetExceptionMessage(exception));
			writer.WriteWhitespace(Environment.NewLine);
			writer.WriteElementString("StackTrace", exception.StackTrace);
			writer.WriteWhitespace(Environment.NewLine);

			if (exception.InnerException != null)
				SerializeException(exception.InnerException, writer);

			writer.WriteEndElement();
		}

		private static string GetExceptionMessage(Exception e)
		{
			// A Win32Exception gets its native error code as eight hex digits in front of the
			// message; for example, code 5 gives "(0x00000005): " followed by the message text.
			return e is Win32Exception w32e ? $"(0x{w32e.NativeErrorCode:X8}): {w32e.Message}" : e.Message;
		}

		private static string GetTypeName(Type t)
		{
			if (!t.IsGenericType)
				return t.Name;

			// Drops the backtick arity suffix and renders the type arguments recursively, so
			// Dictionary`2 over string and int becomes Dictionary<String, Int32>.
			var n = t.Name.IndexOf('`');
			return (n == -1 ? t.Name : t.Name.Remove(n)) + "<" + string.Join(", ", t.GenericTypeArguments.Select(GetTypeName)) + ">";
		}

		#endregion
	}
}
